/*
 * Lists the two difficulty levels a game can be set to.
 */
namespace Telvetro.TableFootball
{
    public enum GameDifficulty
    {
        Easy,
        Normal,
    }
}
