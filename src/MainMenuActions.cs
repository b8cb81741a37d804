/*
 * Handles the main-menu buttons. Each plays a click sound through the audio manager, then loads
 * the game scene, quits, toggles the tutorial canvas, or raises a static event that MenuRotater
 * (settings) or RecordPanelFader (record panel) handles.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuActions : MonoBehaviour
{
    [SerializeField] private GameObject _backMenu;
    [SerializeField] private GameObject _menu;
    [SerializeField] private AudioClip _buttonClip;
    [SerializeField] private AudioClip _rotatePaperClip;
    [SerializeField] private GameObject _tutorialCanvas;
    public static event Action SettingMenu;
    public static event Action RecordMenu;
    public static event Action ExitRecordMenu;

    private void Awake()
    {
        _tutorialCanvas.SetActive(false);
        _menu.SetActive(false);
        // The system cursor stays hidden while this menu is active and comes back in OnDisable.
        Cursor.visible = false;
    }

    private void OnDisable()
    {
        Cursor.visible = true;
    }
    
    public void StartGame()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        // The click still plays after the load because the audio manager survives scene changes.
        SceneManager.LoadScene(1);
    }

    public void StartLastCheckPoint()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        RecordMenu?.Invoke();
    }

    public void ExitTheHighscorePanel()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        ExitRecordMenu?.Invoke();
    }
    public void ExitGame()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        Application.Quit();
    }

    public void Settings()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        SettingMenu?.Invoke();
        // Both one-shots overlap on the effects source.
        AudioManager.Instance.PlaySFX(_rotatePaperClip, 1f);

    }

    public void TutorialMenu()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        _tutorialCanvas.SetActive(true);
    }    
    
    public void CloseTutorial()
    {
        AudioManager.Instance.PlaySFX(_buttonClip, 1f);
        _tutorialCanvas.SetActive(false);
    }
}
