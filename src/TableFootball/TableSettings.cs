/*
 * Holds saved table, ball, music and volume choices, written with XmlSerializer. The two asset
 * name arrays are marked XmlIgnore and are not saved with the rest.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using Color = Microsoft.Xna.Framework.Color;
using Telvetro.Engine;
namespace Telvetro.TableFootball
{
    public enum TableSize
    {
        Small,
        Medium,
        Large,
    }

    public enum BallSize
    {
        Standard,
        Large,
    }

    public enum BallType
    {
        Disc,
        Standard,
        Teamgeist,
        European,
    }

    /// <summary>
    /// Container for all persistent data pertaining to the game, loaded/saved between sessions.
    /// </summary>
    public class TableSettings
    {
        public int TableEdgeIndex;
        public int TableDecalIndex;
        public int TableSurfaceIndex;

        /// <summary>
        /// Left at their enum defaults, a new instance uses Small and Standard.
        /// </summary>
        public TableSize TableSize;
        public BallSize BallSize;
        /// <summary>
        /// Set explicitly because the enum default, value 0, would be Disc.
        /// </summary>
        public BallType BallType = BallType.Standard;

        public int DefaultGameSongID;
        public int DefaultMenuSongID;

        public float MusicVolume = 0.5f;
        public float SoundVolume = 0.7f;

        [XmlIgnore]
        public string[] TableSurfaceAssetNames;

        [XmlIgnore]
        public string[] TableDecalAssetNames;
    }
}
