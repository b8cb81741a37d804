/*
 * Shows the stored best score once at start, reading the same PlayerPrefs key that ScoreManager
 * writes and showing 0 when nothing is stored.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.Score
{
    public class BestScoreView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;
        
        private const string BestScoreKey = "BestScore";
        
        private void Start()
        {
            // With no text target it logs an error and shows nothing.
            if (_text == null)
            {
                Debug.LogError("[BestScoreView] TMP_Text is not assigned");
                return;
            }
            
            int bestScore = PlayerPrefs.GetInt(BestScoreKey, 0);
            _text.text = $"Best Score: {bestScore}";
        }
    }
}
