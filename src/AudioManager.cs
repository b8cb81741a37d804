/*
 * Runs one persistent audio service that plays music, one-shot effects and a looping effect on
 * three separate sources. It maps 0–1 volume values onto exposed mixer parameters in decibels.
 * Every volume setter both drives the mixer and writes the value to PlayerPrefs, and Awake replays
 * the saved values into the mixer when all three keys exist. Other scripts reach it through the
 * static Instance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first copy to wake; any later copy destroys its own GameObject, so all callers
    /// share this one.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    [Header("Mixer")]
    [SerializeField]
    private AudioMixer audioMixer;

    [Header("Audio Sources")]
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource sfxSource;
    [SerializeField]
    private AudioSource loopSfxSource;

    [Header("Exposed Mixer Parameters")]
    [SerializeField]
    private string masterParameter = "MasterVolume";
    [SerializeField]
    private string musicParameter = "MusicVolume";
    [SerializeField]
    private string sfxParameter = "SFXVolume";

    /// <summary>
    /// PlayerPrefs keys; each stores the raw 0–1 value, not decibels.
    /// </summary>
    private const string MasterKey = "Audio_Master";
    private const string MusicKey = "Audio_Music";
    private const string SfxKey = "Audio_SFX";

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // With nothing saved the mixer keeps its own defaults; AudioSettingsUI writes the first
        // values later.
        if (HasSavedVolumes())
        {
            LoadVolumes();
        }
    }

    public bool HasSavedVolumes()
    {
        // True only when all three keys exist, so a partial save counts as none.
        return PlayerPrefs.HasKey(MasterKey) &&
               PlayerPrefs.HasKey(MusicKey) &&
               PlayerPrefs.HasKey(SfxKey);
    }

    public void SetMasterVolume(float value)
    {
        SetMixerVolume(masterParameter, value);
        PlayerPrefs.SetFloat(MasterKey, value);
        // Saves on every call, including each change while a slider is dragged.
        PlayerPrefs.Save();
    }

    public void SetMusicVolume(float value)
    {
        SetMixerVolume(musicParameter, value);
        PlayerPrefs.SetFloat(MusicKey, value);
        PlayerPrefs.Save();
    }

    public void SetSFXVolume(float value)
    {
        SetMixerVolume(sfxParameter, value);
        PlayerPrefs.SetFloat(SfxKey, value);
        PlayerPrefs.Save();
    }

    public float GetMasterVolume()
    {
        return PlayerPrefs.GetFloat(MasterKey, 1f);
    }

    public float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat(MusicKey, 1f);
    }

    public float GetSFXVolume()
    {
        return PlayerPrefs.GetFloat(SfxKey, 1f);
    }

    public void PlayMusic(AudioClip clip, bool loop = true)
    {
        if (clip == null || musicSource == null) return;

        // Asking for the clip that is already playing does nothing, so repeated calls don't
        // restart the track.
        if (musicSource.clip == clip && musicSource.isPlaying) return;

        musicSource.Stop();
        musicSource.clip = clip;
        musicSource.loop = loop;
        musicSource.Play();
    }

    public void StopMusic()
    {
        if (musicSource == null) return;
        musicSource.Stop();
        musicSource.clip = null;
    }

    public void PlaySFX(AudioClip clip, float volumeScale = 1f)
    {
        if (clip == null || sfxSource == null) return;
        // PlayOneShot lets clips overlap on the one source, each scaled by volumeScale.
        sfxSource.PlayOneShot(clip, volumeScale);
    }

    public void PlayLoopSFX(AudioClip clip, float volume = 1f)
    {
        if (clip == null || loopSfxSource == null) return;

        if (loopSfxSource.clip == clip && loopSfxSource.isPlaying) return;

        loopSfxSource.Stop();
        loopSfxSource.clip = clip;
        loopSfxSource.loop = true;
        // Unlike PlaySFX, this sets the source's own volume, which stays until the next
        // PlayLoopSFX.
        loopSfxSource.volume = volume;
        loopSfxSource.Play();
    }

    public void StopLoopSFX()
    {
        if (loopSfxSource == null) return;

        loopSfxSource.Stop();
        loopSfxSource.loop = false;
        loopSfxSource.clip = null;
    }

    private void LoadVolumes()
    {
        SetMixerVolume(masterParameter, GetMasterVolume());
        SetMixerVolume(musicParameter, GetMusicVolume());
        SetMixerVolume(sfxParameter, GetSFXVolume());
    }

    private void SetMixerVolume(string parameterName, float sliderValue)
    {
        if (audioMixer == null) return;

        // Example: 0.5 gives 20·log10(0.5) ≈ −6 dB, 1 gives 0 dB, and anything above 1 is clamped
        // to 0 dB.
        float clamped = Mathf.Clamp(sliderValue, 0f, 1f);

        // Log10 of zero is negative infinity, so near-silent values go straight to −80 dB, the
        // same value 0.0001 gives on the log curve.
        if (clamped <= 0.0001f)
        {
            audioMixer.SetFloat(parameterName, -80f);
            return;
        }

        float dB = Mathf.Log10(clamped) * 20f;
        audioMixer.SetFloat(parameterName, dB);
    }

    /// <summary>
    /// Runs from the component's Inspector context menu; afterwards HasSavedVolumes is false until
    /// a volume is set again.
    /// </summary>
    [ContextMenu("Delete Saved Audio Settings")]
    private void DeleteSavedAudioSettings()
    {
        PlayerPrefs.DeleteKey(MasterKey);
        PlayerPrefs.DeleteKey(MusicKey);
        PlayerPrefs.DeleteKey(SfxKey);
        PlayerPrefs.Save();

        Debug.Log("Saved audio settings deleted");
    }
}
