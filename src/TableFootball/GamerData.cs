/*
 * Describes one competition participant: its index, its chosen team index, and an optional
 * controlling pad whose presence marks it as human.
 */
using Microsoft.Xna.Framework;

namespace Telvetro.TableFootball
{
    public class GamerData
    {
        public int ID;
        public string Name;

        /// <summary>
        /// -1 when not joined (spectator)
        /// </summary>
        public int TeamID;

        public PlayerIndex? ControllingPlayer;

        public bool IsHumanPlayer { get { return ControllingPlayer != null; } }

        public bool UseSignedInAvatar;
    }
}
