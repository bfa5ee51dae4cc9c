/*
 * Holds game-wide static state shared by every competition and match. This covers the saved table
 * settings, unlock flags, loaded teams, formations and credits, per-formation win and loss stats,
 * and the default match options that competitions copy. Match lengths are stored in seconds and
 * indexed by MatchOptions.MatchLengthID.
 */
#region Using Statements
using System.Xml.Serialization;

using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

using System.Collections.Generic;

using Telvetro.Engine;

#endregion

namespace Telvetro.TableFootball
{
    #region TeamSheet details



    public struct TeamDatabase
    {
        public int TFGRWorldCupWins;
    }
    
    public struct FormationStats {
        public string Name;
        public int Wins;
        public int Loses;
    }

    #endregion



    public static class GlobalData
    {
        #region Constant Variables

        /// <summary>
        /// Entries are in seconds. Index 1, which is 300 seconds, is the default picked by the
        /// MatchOptions constructor.
        /// </summary>
        public static int[] MatchLengths = {
                                           120, // 2 Mins
                                           300, // 5 Mins
                                           600, // 10 Mins
                                           1800, // 30 Mins
                                           2700, // 45 Mins
                                           3600 // 60 Mins
                                       };

        #endregion

        public static GameData GameData;
        public static TableSettings TableSettings;

        public static bool TableSettingsChanged;

        public static List<FormationData> Formations; // includes all formations in current asset set

        public static List<string> Credits;
        /// <summary>
        /// Each CompetitionData holds this same list as its Teams.
        /// </summary>
        public static List<TeamData> Teams;
        public static TeamDatabase[] TeamDatabase;
        public static FormationStats[] FormationStats;

        public static MatchOptions QuickMatchOptions;
        public static MatchOptions WorldCupMatchOptions;

        /// <summary>
        /// Linear search by exact, case-sensitive name. It returns the index of the first matching
        /// entry, or -1 when no stats entry carries that name.
        /// </summary>
        public static int GetFormationStat(string name)
        {
            for (int i = 0; i < FormationStats.Length; i++)
                if (FormationStats[i].Name == name)
                    return i;
            return -1;
        }
    }
}
