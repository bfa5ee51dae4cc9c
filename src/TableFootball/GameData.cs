/*
 * Holds two unlock flags, one for formation stats and one for formation editing.
 */
using Microsoft.Xna.Framework;

namespace Telvetro.TableFootball
{
    public class GameData
    {
        public bool FormationStatsUnlocked;

        public bool FormationEditUnlocked;
    }
}
