/*
 * Slides the end-of-round panel into view when a round ends and back to its rest position when the
 * start button is pressed, switching the cursor between free and locked. RoundCloser.OnRoundEnded
 * drives the opening slide. The button drives the closing slide, which raises CloseEndRoundPanel
 * only after the slide finishes. Both slides share one tween field, so each kills the other before
 * starting. After ScorePerRound.OnAverageGradeTooLow fires, the panel stops opening.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using Game.Scripts.ScoreSystem;

/// <summary>
/// Закрывает панель завершения раунда и инициализирует начало нового раунда.
/// </summary>
public class CloseRoundPanel: MonoBehaviour
{
	[Header("ClosRound panel animator")]
	[SerializeField]
	private RectTransform _closeRoundPanel;

	[SerializeField][Tooltip("На сколько смещать")]
	private Vector2 _openPosition = new Vector2(0, -10);

	[SerializeField][Tooltip("Скорость анимации")]
	private float _duration = 1.5f;

	[SerializeField][Tooltip("Менять местами?")]
	private bool _isRotate;

	[SerializeField]
	private Button _startRoundButton;

	private Tween _closPanelTween;

	public static event Action CloseEndRoundPanel;

	private Vector2 _initialPosition;

	[SerializeField]
	private AudioClip _continueClip;

	[SerializeField]
	private AudioClip _swapEndPAnelClip;

	/// <summary>
	/// Only DisableScript changes this, and it only ever sets false, so once the grade event fires
	/// this instance never opens the panel again.
	/// </summary>
	private bool _isGameRunning = true;

	private void Awake()
	{
		_startRoundButton.onClick.AddListener(OnButtonClick);
	}

	private void OnDestroy()
	{
		_startRoundButton.onClick.RemoveListener(OnButtonClick);
	}

	private void OnButtonClick()
	{
		AudioManager.Instance.PlaySFX(_continueClip);
		// Stops an opening slide that is still running so two tweens don't drive anchoredPosition
		// at once.
		_closPanelTween?.Kill();
		_isRotate = !_isRotate;
		AudioManager.Instance.PlaySFX(_swapEndPAnelClip);
		_closPanelTween = DOTween.Sequence().Append(_closeRoundPanel.DOAnchorPos(_initialPosition, _duration).SetEase(Ease.OutBack)).OnComplete(() =>
		{
			// The cursor is locked and listeners are notified only after the panel has finished
			// returning to its rest position.
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			CloseEndRoundPanel?.Invoke();
		});
	}

    private void Start()
    {
		  // The rest position is read from the scene layout in Start, and the closing slide
		  // returns the panel to it.
		  _initialPosition = _closeRoundPanel.anchoredPosition;
    }

	private void OnEnable()
	{
		RoundCloser.OnRoundEnded += EndRoundPanel;
		ScorePerRound.OnAverageGradeTooLow += DisableScript;
	}

	private void DisableScript()
	{
		_isGameRunning = false;
	}

	private void OnDisable()
	{
		RoundCloser.OnRoundEnded -= EndRoundPanel;
		ScorePerRound.OnAverageGradeTooLow -= DisableScript;
	}

	/// <summary>
	/// Открывает панель завершения раунда.
	/// </summary>
	private void EndRoundPanel()
	{
		if (!_isGameRunning)
			return;

		_closPanelTween?.Kill();
		_isRotate = !_isRotate;
		// With the default offset (0, -10), subtracting gives the rest position plus (0, 10), so
		// the panel moves 10 units up along y.
		Vector2 newPosition = _initialPosition - _openPosition;
		_closPanelTween = DOTween.Sequence().Append(_closeRoundPanel.DOAnchorPos(newPosition, _duration).SetEase(Ease.OutBounce));
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		AudioManager.Instance.PlaySFX(_swapEndPAnelClip);
	}
}
