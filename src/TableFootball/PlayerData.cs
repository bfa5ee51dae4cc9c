/*
 * Holds only a name for one entry in a team's player list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Telvetro.TableFootball
{
    public class PlayerData
    {
        public string Name;

        public PlayerData()
        {
        }
    }
}
