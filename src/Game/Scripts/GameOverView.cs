/*
 * Handles scene changes from the game-over screen: the button loads build index 0, and Restart
 * reloads the active scene.
 */
using UnityEngine;
using Game.Scripts.ScoreSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Scripts
{
    public class GameOverView : MonoBehaviour
    {
        [SerializeField] private Button _goToMainMenu;
        
        private void Awake()
        {
            _goToMainMenu.onClick.AddListener(GoToMainMenu);
        }

        private void GoToMainMenu()
        {
            SceneManager.LoadScene(0);
        }

        public void Restart()
        {
            // Time.timeScale is global and survives scene loads, so a slowed or paused scale would
            // otherwise carry into the reloaded scene.
            Time.timeScale = 1f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
