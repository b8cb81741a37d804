/*
 * Shows the game-over screen when ScorePerRound raises OnAverageGradeTooLow. It also unlocks and
 * shows the cursor, so the screen's buttons can be clicked.
 */
using UnityEngine;
using Game.Scripts.ScoreSystem;

namespace Game.Scripts
{
    public class GameOverModel : MonoBehaviour
    {
        [SerializeField] private GameObject _gameOverScreen;

        private void OnEnable()
        {
            // The static event is joined in OnEnable and left in OnDisable, so a disabled object
            // does not respond.
            ScorePerRound.OnAverageGradeTooLow += SetActiveGameOverScreen;
        }

        private void OnDisable()
        {
            ScorePerRound.OnAverageGradeTooLow -= SetActiveGameOverScreen;
        }

        private void SetActiveGameOverScreen()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            _gameOverScreen.SetActive(true);
        }
    }
}
