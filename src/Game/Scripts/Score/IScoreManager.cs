/*
 * Contract for a score keeper that holds current and best scores; OnScoreChanged passes both
 * values, current score first.
 */
using System;

namespace Game.Scripts.Score
{
    public interface IScoreManager
    {
        event Action<int, int> OnScoreChanged;

        int CurrentScore { get; }
        int BestScore { get; }

        void Initialize();
        void AddScore(int amount);
        bool SpendScore(int amount);
        void SetScore(int value);
        void ResetScore();
    }
}
