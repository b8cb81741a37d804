/*
 * Turns each finished round into a score and a 1 to 5 grade and adds the score to ScoreManager.
 * Every three rounds it averages the grades to choose the next difficulty. ProcessRound is the
 * entry point: it calls CalculateScore, then CalculateGrade with the same difficulty, and records
 * the grade. On the third grade it raises the average, three-rounds-end, difficulty and
 * low-average events in that order, then clears the batch. The events are static, so subscribers
 * hear from every instance. The caller supplies each round's difficulty, and CurrentDifficulty is
 * only written here, starting at Normal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Scripts.ScoreSystem
{
    public class ScorePerRound : MonoBehaviour
    {
        [SerializeField] private ScoreManager _scoreManager;

        /// <summary>
        /// Counts rounds for logging only and is never reset.
        /// </summary>
        private int _roundCounter = 0;
        /// <summary>
        /// Holds the grades of the current batch; it never holds more than three because it is
        /// cleared on reaching three.
        /// </summary>
        private readonly List<int> _lastGrades = new(3);

        public static event Action OnThreeRoundsEnd;
        public static event Action OnAverageGradeTooLow;
        public static event Action<Difficulties> OnDifficultyChanged;
        public static event Action<int> OnRoundGradeCalculated;
        public static event Action<float> OnAverageGradeCalculated;
        public Difficulties CurrentDifficulty { get; private set; } = Difficulties.Normal;

        private void Awake()
        {
            if (_scoreManager == null)
            {
                // Falls back to a scene search when the field is not set in the inspector.
                _scoreManager = FindObjectOfType<ScoreManager>();
            }

            if (_scoreManager == null)
            {
                Debug.LogError("[ScorePerRound] ScoreManager not found on scene");
            }
        }

        public void ProcessRound(Difficulties difficulty, int totalIngredients, int correctIngredients)
        {
            var roundScore = CalculateScore(difficulty, totalIngredients, correctIngredients);
            var grade = CalculateGrade(roundScore, difficulty);

            if (_scoreManager != null)
            {
                _scoreManager.AddScore(roundScore);
            }
            else
            {
                Debug.LogError("[ScorePerRound] Cannot add score because ScoreManager is null");
            }

            _roundCounter++;
            _lastGrades.Add(grade);

            Debug.Log($"[ScorePerRound] Round {_roundCounter}");
            Debug.Log($"[ScorePerRound] Correct ingredients: {correctIngredients}/{totalIngredients}");
            Debug.Log($"[ScorePerRound] Round score: {roundScore}");
            Debug.Log($"[ScorePerRound] Round grade: {grade}");

            OnRoundGradeCalculated?.Invoke(grade);

            if (_lastGrades.Count == 3)
            {
                var average = CalculateAverageGrade();

                Debug.Log($"[ScorePerRound] Grades pack: {string.Join(", ", _lastGrades)}");
                Debug.Log($"[ScorePerRound] Average for 3 rounds: {average}");
                OnAverageGradeCalculated?.Invoke(average);

                OnThreeRoundsEnd?.Invoke();
                CurrentDifficulty = GetDifficultyByAverageGrade(average);
                Debug.Log($"[ScorePerRound] New target difficulty: {CurrentDifficulty}");
                // Raised after every batch, even when the difficulty has not changed.
                OnDifficultyChanged?.Invoke(CurrentDifficulty);
                // Example: grades 2, 2, 1 average 1.67, which gives Easy and also raises
                // OnAverageGradeTooLow.
                if (average <= 1.9f)
                {
                    Debug.Log($"[ScorePerRound] Average grade <= 1.9");
                    OnAverageGradeTooLow?.Invoke();
                }

                _lastGrades.Clear();
            }
        }

        public int CalculateScore(Difficulties difficulty, int totalIngredients, int correctIngredients)
        {
            // Guards the division; a round with no ingredients scores 0.
            if (totalIngredients <= 0)
            {
                return 0;
            }

            var baseScore = GetBaseScore(difficulty);
            // Scales the base score by the fraction of correct ingredients. Example: on Easy with
            // 3 of 4 correct, 100 / 4 * 3 = 75.
            var score = Mathf.RoundToInt((float)baseScore / totalIngredients * correctIngredients);

            return score;
        }

        public int CalculateGrade(int score, Difficulties difficulty)
        {
            var baseScore = GetBaseScore(difficulty);
            // Difficulty None, with base 0, gets the lowest grade instead of dividing by zero.
            if (baseScore <= 0)
            {
                return 1;
            }

            // Example: 75 out of Easy's 100 is 0.75, which meets the 0.75 threshold and gives
            // grade 4.
            var percent = (float)score / baseScore;

            if (percent >= 0.9f)
            {
                return 5;
            }

            if (percent >= 0.75f)
            {
                return 4;
            }

            if (percent >= 0.5f)
            {
                return 3;
            }

            if (percent >= 0.25f)
            {
                return 2;
            }

            return 1;
        }

        private Difficulties GetDifficultyByAverageGrade(float average)
        {
            // A high average moves play to Hard, and every average below 3.8 gives Easy.
            if (average >= 4.3f && average <= 5f)
            {
                return Difficulties.Hard;
            }

            if (average >= 3.8f && average < 4.3f)
            {
                return Difficulties.Normal;
            }

            if (average >= 1.5f)
            {
                return Difficulties.Easy;
            }

            return Difficulties.Easy;
        }

        private float CalculateAverageGrade()
        {
            if (_lastGrades.Count == 0)
            {
                return 0f;
            }

            var sum = 0;

            for (var i = 0; i < _lastGrades.Count; i++)
            {
                sum += _lastGrades[i];
            }

            // Example: grades 5, 4, 4 give 13 / 3 ≈ 4.33, which GetDifficultyByAverageGrade maps
            // to Hard.
            return sum / (float)_lastGrades.Count;
        }

        private static int GetBaseScore(Difficulties difficulty)
        {
            switch (difficulty)
            {
                case Difficulties.Easy:
                    return 100;
                case Difficulties.Normal:
                    return 250;
                case Difficulties.Hard:
                    return 500;
                // None and any other value get base 0, so CalculateScore returns 0 and
                // CalculateGrade returns 1.
                default:
                    return 0;
            }
        }
    }
}
