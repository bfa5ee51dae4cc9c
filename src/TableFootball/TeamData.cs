/*
 * Describes one team loaded as content: name, colour, tactics, team size, and a formation index
 * that resolves through GlobalData.Formations. Avatar data keeps a separate description per body
 * type, and the Sex property chooses which one AvatarDescription reads and writes. Flag and shirt
 * asset names are built from the team name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace Telvetro.TableFootball
{
    public enum TeamTactics
    {
        UltraDefensive,
        Defensive,
        Balanced,
        Attacking,
        UltraAttacking,
    }

    /// <summary>
    /// communicates formation data to the match screen
    /// </summary>
    public class TeamData
    {
        public string Name;
        public string Description;
        public XnaColor Color;
        public int FormationID;
        public TeamTactics Tactics;
        /// <summary>
        /// Defaults to 11 when nothing else sets it, and MatchData.TotalPlayerCount sums this value
        /// for both sides.
        /// </summary>
        public int TeamSize = 11;

        [ContentSerializerIgnore]
        public List<PlayerData> Players;

        #region Avatar details
 
        private AvatarDescription maleAvatarDescription;
        private AvatarDescription femaleAvatarDescription;


        [ContentSerializerIgnore]
        public FormationData Formation
        {
            get
            {
                // FormationID must be a valid index into GlobalData.Formations, otherwise this
                // getter throws.
                return GlobalData.Formations[FormationID];
            }
        }
        
        /// <summary>
        /// Description of the associated avatar
        /// </summary>
        [ContentSerializerIgnore]
        public AvatarDescription AvatarDescription
        {
            get
            {
                // Reads the slot for the current sex, so after ToggleSex the other stored
                // description is returned. Both descriptions are kept.
                if (Sex == AvatarBodyType.Male)
                    return maleAvatarDescription;
                else
                    return femaleAvatarDescription;
            }
            set
            {
                if (Sex == AvatarBodyType.Male)
                    maleAvatarDescription = value;
                else
                    femaleAvatarDescription = value;
            }
        }
        /// <summary>
        /// Sex of the avatar
        /// </summary>
        [ContentSerializerIgnore]
        public AvatarBodyType Sex
        {
            get;
            set;
        }

        public void ToggleSex()
        {
            if (Sex == AvatarBodyType.Male)
                Sex = AvatarBodyType.Female;
            else
                Sex = AvatarBodyType.Male;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Players stays null here because the content serializer ignores that list. Only the named
        /// constructor creates it.
        /// </summary>
        public TeamData()
        {
            Sex = AvatarBodyType.Male;
        }

        public TeamData(string name)
        {
            Name = name;
            Players = new List<PlayerData>();

            Sex = AvatarBodyType.Male;
        }

        #endregion

        #region Flag/shirt image paths

        /// <summary>
        /// Gets the asset name for the flag of this team.
        /// </summary>
        public string GetFlagTextureName()
        {
            // Spaces and apostrophes are stripped, so "New Zealand" gives
            // "Textures\\Flags\\NewZealand".
            string textureName = Name.Replace(" ", "");
            textureName = textureName.Replace("'", "");

            return "Textures\\Flags\\" + textureName;
        }
        public string GetShirtTextureName()
        {
            // Applies the same name cleanup as the flag path, under the team colours folder.
            string textureName = Name.Replace(" ", "");
            textureName = textureName.Replace("'", "");

            return "Textures\\TeamColors\\" + textureName;
        }
        #endregion
    }
}
