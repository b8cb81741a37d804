/*
 * Animates the record panel open and closed in response to MainMenuActions events. Awake sets the
 * hidden starting state. Opening fades in the backdrop, fades and pops in the content, then starts
 * endless pulse and shake tweens on the record. Closing shrinks and fades everything out, then
 * kills those tweens and hides the canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecordPanelFader : MonoBehaviour
{
    [Header("Ссылки на объекты")]
    [SerializeField] private GameObject _recordCanvas;
    [SerializeField] private Image _panelImage;
    [SerializeField] private CanvasGroup _content;
    [SerializeField] private RectTransform _record;

    [Header("Настройки времени")] 
    [SerializeField] private float _fadeInTime = 0.8f;
    [SerializeField] private float _unFadeInTime = 0.8f;
    [SerializeField] private float _contentScaleTime = 0.5f;

    private Sequence _exitSequence;

    private void Awake()
    {
        // These are the values the opening sequence animates from, with the content starting at
        // scale zero.
        _recordCanvas.SetActive(false);
        _panelImage.color = new Color(_panelImage.color.r, _panelImage.color.g, _panelImage.color.b, 0f);
        _content.alpha = 0f;
        _content.transform.localScale = Vector3.zero;
    }

    private void OnEnable()
    {
        MainMenuActions.RecordMenu += OpenMenu;
        MainMenuActions.ExitRecordMenu += ExitMenu;
    }

    private void OnDisable()
    {
        MainMenuActions.RecordMenu -= OpenMenu;
        MainMenuActions.ExitRecordMenu -= ExitMenu;
    }

    private void OpenMenu()
    {
        _recordCanvas.SetActive(true);
        // Stops any tweens left over from a previous open or close before starting new ones on the
        // same targets; the close sequence is killed itself, as killing its targets misses it.
        _exitSequence?.Kill();
        _panelImage.DOKill();
        _content.DOKill();
        _record.DOKill();

        var seq = DOTween.Sequence();
        // With the defaults the backdrop reaches 0.9 alpha after 0.8 s, then the content fades and
        // scales together for 0.5 s, 1.3 s in all.
        seq.Append(_panelImage.DOFade(0.9f, _fadeInTime));
        seq.Append(_content.DOFade(1f, _contentScaleTime));
        seq.Join(_content.transform.DOScale(1f,_contentScaleTime).SetEase(Ease.OutBack));
        
        seq.OnComplete(()=> StartRecordIdle());
    }

    private void StartRecordIdle()
    {
        // Both loops repeat forever (−1) until the completion of ExitMenu kills them.
        _record.DOScale(1.1f, 1f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.InOutSine);

        _record.DOShakeRotation(
                duration: 2f,
                strength: 3f,
                vibrato: 5,
                randomness: 90f,
                fadeOut: true
            )
            .SetLoops(-1,LoopType.Yoyo)
            .SetEase(Ease.InOutSine);
    }

    private void ExitMenu()
    {
        var seq = _exitSequence = DOTween.Sequence();
        
        // Join on the empty sequence starts the shrink at time zero; the two fades follow one
        // after another, 1.8 s in all with the defaults.
        seq.Join(_content.transform.DOScale(0f, _contentScaleTime).SetEase(Ease.InOutQuad));
        seq.Append(_content.DOFade(0f, _contentScaleTime));
        seq.Append(_panelImage.DOFade(0f, _unFadeInTime));
        
        seq.OnComplete(() =>  {_record.DOKill(); _recordCanvas.SetActive(false); });
    }
}
