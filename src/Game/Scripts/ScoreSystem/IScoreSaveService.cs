/*
 * Contract for loading and saving a best score as an integer.
 */
namespace Game.Scripts.ScoreSystem
{
    public interface IScoreSaveService
    {
        int LoadBestScore();
        void SaveBestScore(int value);
    }
}
