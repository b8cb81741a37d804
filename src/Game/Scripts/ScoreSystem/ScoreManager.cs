/*
 * Keeps the running score and the best score, survives scene loads, and stores the best score in
 * PlayerPrefs under the key BestScoreView reads. Each public change updates CurrentScore. When the
 * current score passes BestScore, the best score is raised and can be saved at once. Every change
 * then raises OnScoreChanged with both values. Awake calls Initialize, so the current score starts
 * at 0 and a notification goes out before any other change.
 */
using System;
using UnityEngine;

namespace Game.Scripts.ScoreSystem
{
    public class ScoreManager : MonoBehaviour, Score.IScoreManager
    {
        [Header("Settings")]
        [SerializeField] private bool _loadBestScoreOnInit = true;
        /// <summary>
        /// When false, a new best score stays in memory only and this class never writes it.
        /// </summary>
        [SerializeField] private bool _saveBestScoreAutomatically = true;

        public event Action<int, int> OnScoreChanged;

        public int CurrentScore { get; private set; }
        public int BestScore { get; private set; }

        private const string BestScoreKey = "BestScore";

        public void Initialize()
        {
            if (_loadBestScoreOnInit)
            {
                BestScore = PlayerPrefs.GetInt(BestScoreKey, 0);
            }

            CurrentScore = 0;
            NotifyScoreChanged();
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Initialize();
        }

        public void AddScore(int amount)
        {
            // Zero and negative amounts are ignored, so AddScore can never lower the score.
            if (amount <= 0)
            {
                Debug.LogWarning($"[ScoreManager] AddScore called with invalid amount: {amount}");
                return;
            }

            CurrentScore += amount;

            // Example: with best 120 and current 100, adding 30 makes current 130, so best becomes
            // 130 and is saved.
            if (CurrentScore > BestScore)
            {
                BestScore = CurrentScore;

                if (_saveBestScoreAutomatically)
                {
                    SaveBestScore();
                }
            }

            Debug.Log($"[ScoreManager] Score added: +{amount}. CurrentScore: {CurrentScore}, BestScore: {BestScore}");
            NotifyScoreChanged();
        }

        public bool SpendScore(int amount)
        {
            if (amount <= 0)
            {
                Debug.LogWarning($"[ScoreManager] SpendScore called with invalid amount: {amount}");
                return false;
            }

            // Spending never changes BestScore; with current 40, spending 50 fails and the score
            // stays 40.
            if (CurrentScore < amount)
            {
                Debug.Log($"[ScoreManager] Not enough score. Need: {amount}, Current: {CurrentScore}");
                return false;
            }

            CurrentScore -= amount;

            Debug.Log($"[ScoreManager] Score spent: -{amount}. CurrentScore: {CurrentScore}, BestScore: {BestScore}");
            NotifyScoreChanged();
            return true;
        }

        public void SetScore(int value)
        {
            // A negative value is clamped to 0 rather than rejected, so listeners are still
            // notified.
            if (value < 0)
            {
                Debug.LogWarning($"[ScoreManager] SetScore called with negative value: {value}");
                value = 0;
            }

            CurrentScore = value;

            if (CurrentScore > BestScore)
            {
                BestScore = CurrentScore;

                if (_saveBestScoreAutomatically)
                {
                    SaveBestScore();
                }
            }

            Debug.Log($"[ScoreManager] Score set. CurrentScore: {CurrentScore}, BestScore: {BestScore}");
            NotifyScoreChanged();
        }

        public void ResetScore()
        {
            // BestScore keeps its value; only the running score goes back to 0.
            CurrentScore = 0;
            Debug.Log("[ScoreManager] Score reset to 0");
            NotifyScoreChanged();
        }

        private void NotifyScoreChanged()
        {
            OnScoreChanged?.Invoke(CurrentScore, BestScore);
        }

        private void SaveBestScore()
        {
            PlayerPrefs.SetInt(BestScoreKey, BestScore);
            // Save writes to storage right away rather than waiting for the application to quit.
            PlayerPrefs.Save();

            Debug.Log($"[ScoreManager] BestScore saved: {BestScore}");
        }
    }
}
