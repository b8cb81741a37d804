/*
 * Shows the current and best score as "Score: N" and "Best: N", refreshing whenever ScoreManager
 * raises OnScoreChanged.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.ScoreSystem
{
    public class ScoreGameplayView : MonoBehaviour
    {
        [SerializeField] private ScoreManager _scoreManager;

        [SerializeField] private TMP_Text _currentScoreText;
        [SerializeField] private TMP_Text _bestScoreText;

        void OnEnable()
        {
            // Without a ScoreManager, nothing subscribes and the labels keep whatever text they
            // already have.
            if (_scoreManager == null)
            {
                Debug.LogError("[ScoreView] ScoreManager is not injected");
                return;
            }

            _scoreManager.OnScoreChanged += UpdateView;
            // The immediate call fills the labels on enable instead of waiting for the next score
            // change.
            UpdateView(_scoreManager.CurrentScore, _scoreManager.BestScore);
        }

        void OnDisable()
        {
            if (_scoreManager != null)
            {
                _scoreManager.OnScoreChanged -= UpdateView;
            }
        }

        void UpdateView(int current, int best)
        {
            _currentScoreText.text = $"Score: {current}";
            _bestScoreText.text = $"Best: {best}";
        }
    }
}
