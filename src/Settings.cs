/*
 * Fills a resolution dropdown from the screen's supported resolutions and applies, saves and
 * restores the resolution index and fullscreen mode through PlayerPrefs. Start builds the list
 * before LoadSettings selects an entry, since SetResolution indexes into that same array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public Dropdown _resolutionDropdown;
    [SerializeField]
    private AudioClip _buttonClip;

    private Resolution[] _resolutions;
    
    void Start()
    {
        _resolutionDropdown.ClearOptions();

        var options = new List<string>();
        
        _resolutions = Screen.resolutions;

        var currentResolutionIndex = 0;
        for (int i = 0; i < _resolutions.Length; i++)
        {
            string option = _resolutions[i].width + "x" + _resolutions[i].height;
            
            options.Add(option);

            // Several entries can share a width and height at different refresh rates; the last
            // matching index wins.
            if (_resolutions[i].width == Screen.currentResolution.width && _resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }
        _resolutionDropdown.AddOptions(options);
        _resolutionDropdown.RefreshShownValue();
        LoadSettings(currentResolutionIndex);
    }

    public void SetFullscreen(bool isFullscrene)
    {
        Screen.fullScreen = isFullscrene;
    }

    public void SetResolution(int resolutionIndex)
    {
        // The index is a dropdown position and matches this array only because the options were
        // added in the same order.
        Resolution resolution = _resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width,resolution.height,Screen.fullScreen);
    }

    public void SaveSettings()
    {
        AudioManager.Instance.PlaySFX(_buttonClip,1f);
        PlayerPrefs.SetInt("ResolutionPreference", _resolutionDropdown.value);
        // Stored as 1 or 0 and read back in LoadSettings, where any nonzero value means
        // fullscreen.
        PlayerPrefs.SetInt("FullscreenPreference", Convert.ToInt32(Screen.fullScreen));
    }

    public void LoadSettings(int currentResolutionIndex)
    {
        if (PlayerPrefs.HasKey("ResolutionPreference"))
        {
            _resolutionDropdown.value = PlayerPrefs.GetInt("ResolutionPreference");
        }
        else
        {
            _resolutionDropdown.value = currentResolutionIndex;
        }

        if (PlayerPrefs.HasKey("FullscreenPreference"))
        {
            Screen.fullScreen = Convert.ToBoolean(PlayerPrefs.GetInt("FullscreenPreference"));
        }
        else
        {
            // With no saved preference, fullscreen is the default.
            Screen.fullScreen = true;
        }
    }
}
