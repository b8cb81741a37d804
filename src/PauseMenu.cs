/*
 * Escape toggles pause. Pausing sets timeScale to 0, shows the pause canvas and frees the cursor,
 * and unpausing reverses each step. GoToMainMenu restores normal time before loading scene index
 * 0, and ExitGame quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class PauseMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject _pauseCanvas;
	private bool isPaused = false;

	[SerializeField]
	private AudioClip _continueClip;

	private void Awake()
	{
		// Hidden at start to match isPaused being false.
		_pauseCanvas.SetActive(false);
	}

	void Update()
	{
		// Keyboard.current is null when no keyboard is connected, so this check prevents a null
		// access.
		if (Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame)
		{
			TogglePause();
		}
	}

	public void TogglePause()
	{
		isPaused = !isPaused;

		if (isPaused)
		{
			AudioManager.Instance.PlaySFX(_continueClip);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			Time.timeScale = 0f;
			_pauseCanvas.SetActive(true);
		}
		else
		{
			AudioManager.Instance.PlaySFX(_continueClip);
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			Time.timeScale = 1f;
			_pauseCanvas.SetActive(false);
		}
	}

	public void GoToMainMenu()
	{
		AudioManager.Instance.PlaySFX(_continueClip);
		// timeScale is global and carries over into the next scene, so without this reset the
		// loaded scene would stay frozen.
		Time.timeScale = 1f;
		SceneManager.LoadScene(0);
	}

	public void ExitGame()
	{
		AudioManager.Instance.PlaySFX(_continueClip);
		Application.Quit();
	}
}
