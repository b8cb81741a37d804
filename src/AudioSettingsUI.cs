/*
 * Binds three sliders to the audio manager's master, music and effects volumes. Each time the
 * object is enabled, a coroutine waits for the manager. It then either shows the saved values on
 * the sliders or, with nothing saved, pushes the sliders' current values as the first save. Change
 * listeners are attached only after that, and disabling stops the wait and detaches them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsUI : MonoBehaviour
{
    [SerializeField]
    private Slider masterSlider;
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private Slider sfxSlider;

    /// <summary>
    /// Prevents adding the same listeners twice across repeated enables, and removing ones never
    /// added.
    /// </summary>
    private bool _listenersAdded;
    private Coroutine _initializeRoutine;

    private void OnEnable()
    {
        _initializeRoutine = StartCoroutine(InitializeRoutine());
    }

    private void OnDisable()
    {
        if (_initializeRoutine != null)
        {
            StopCoroutine(_initializeRoutine);
            _initializeRoutine = null;
        }

        RemoveListeners();
    }
    private IEnumerator InitializeRoutine()
    {
        // Waits one frame at a time, because the manager may wake after this object.
        while (AudioManager.Instance == null)
        {
            yield return null;
        }
        
        if (AudioManager.Instance.HasSavedVolumes())
        {
            float master = AudioManager.Instance.GetMasterVolume();
            float music  = AudioManager.Instance.GetMusicVolume();
            float sfx    = AudioManager.Instance.GetSFXVolume();

            // The without-notify setters stop the sliders from reporting these values as change
            // events.
            masterSlider.SetValueWithoutNotify(master);
            musicSlider.SetValueWithoutNotify(music);
            sfxSlider.SetValueWithoutNotify(sfx);

            // Pushing the values through the setters keeps the mixer and PlayerPrefs in line with
            // the sliders.
            AudioManager.Instance.SetMasterVolume(master);
            AudioManager.Instance.SetMusicVolume(music);
            AudioManager.Instance.SetSFXVolume(sfx);
        }
        else
        {
            // With nothing saved yet, the sliders' scene values become the starting volumes and,
            // through the setters, the first saved set.
            float uiMaster = masterSlider.value;
            float uiMusic  = musicSlider.value;
            float uiSfx    = sfxSlider.value;

            AudioManager.Instance.SetMasterVolume(uiMaster);
            AudioManager.Instance.SetMusicVolume(uiMusic);
            AudioManager.Instance.SetSFXVolume(uiSfx);
        }
        AddListeners();
    }

    private void AddListeners()
    {
        if (_listenersAdded) return;

        masterSlider.onValueChanged.AddListener(OnMasterChanged);
        musicSlider.onValueChanged.AddListener(OnMusicChanged);
        sfxSlider.onValueChanged.AddListener(OnSfxChanged);

        _listenersAdded = true;
    }

    private void RemoveListeners()
    {
        if (!_listenersAdded) return;

        masterSlider.onValueChanged.RemoveListener(OnMasterChanged);
        musicSlider.onValueChanged.RemoveListener(OnMusicChanged);
        sfxSlider.onValueChanged.RemoveListener(OnSfxChanged);

        _listenersAdded = false;
    }

    private void OnMasterChanged(float value)
    {
        if (AudioManager.Instance == null) return;
        AudioManager.Instance.SetMasterVolume(value);
    }

    private void OnMusicChanged(float value)
    {
        if (AudioManager.Instance == null) return;
        AudioManager.Instance.SetMusicVolume(value);
    }

    private void OnSfxChanged(float value)
    {
        if (AudioManager.Instance == null) return;
        AudioManager.Instance.SetSFXVolume(value);
    }
}
