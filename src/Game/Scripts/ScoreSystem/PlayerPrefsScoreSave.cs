/*
 * Stores the best score as one PlayerPrefs integer. Loading gives 0 when nothing is saved yet, and
 * saving writes PlayerPrefs to disk at once.
 */
using UnityEngine;

namespace Game.Scripts.ScoreSystem
{
    public class PlayerPrefsScoreSave : IScoreSaveService
    {
        private const string BestScoreKey = "BestScore";

        public int LoadBestScore()
        {
            return PlayerPrefs.GetInt(BestScoreKey, 0);
        }

        public void SaveBestScore(int value)
        {
            PlayerPrefs.SetInt(BestScoreKey, value);
            PlayerPrefs.Save();
        }
    }
}
