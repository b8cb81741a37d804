/*
 * Difficulty levels; the scoring code gives None a base score of zero.
 */
namespace Game.Scripts
{
    public enum Difficulties
    {
        None,
        Easy,
        Normal,
        Hard
    }
}
