/*
 * Plays a splash video once per run before showing the menu.
 */
using UnityEngine;
using UnityEngine.Video;

public class SplashScreneDisplay : MonoBehaviour
{
    [SerializeField] private GameObject _splashPanel;
    [SerializeField] private VideoPlayer _videoPlayer;
    [SerializeField] private GameObject _menuActivator;

    /// <summary>
    /// Static, so it outlives scene reloads, and returning to this scene later skips the video.
    /// </summary>
    private static bool _isAlreadyPlayed;

    private void Start()
    {
        if (_isAlreadyPlayed)
        {
            SkipSplash();
            return;
        }
        
        // A missing player skips the splash without setting the flag, so the next load tries
        // again.
        if (_videoPlayer == null)
        {
            Debug.LogError("[Splash] VideoPlayer is null");
            SkipSplash();
            return;
        }
        
        // The menu stays hidden until the video ends.
        _menuActivator.SetActive(false);
        _splashPanel.SetActive(true);
        
        _videoPlayer.isLooping = false;
        _videoPlayer.playOnAwake = false;
        
        // Fires when the non-looping video reaches its end; the handler unsubscribes itself.
        _videoPlayer.loopPointReached += FinishSplash;
        
        _videoPlayer.Play();
    }

    private void FinishSplash(VideoPlayer vp)
    {
        _videoPlayer.loopPointReached -= FinishSplash;
        _menuActivator.SetActive(true);
        _splashPanel.SetActive(false);
        _isAlreadyPlayed = true;
        Debug.Log("[Splash] Finished (played once this session)");
    }

    private void SkipSplash()
    {
        Debug.Log("[Splash] Skipped (already played)");
        if (_menuActivator != null)
            _menuActivator.SetActive(true);
        if (_splashPanel != null)
            _splashPanel.SetActive(false);
    }
}
