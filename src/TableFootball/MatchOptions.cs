/*
 * Holds per-match settings: a length choice, difficulty and pass assist flags. The length is an
 * index into GlobalData.MatchLengths. The copy constructor lets each competition take its own copy
 * of the global defaults.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Telvetro.TableFootball
{
    /// <summary>
    /// Struct which includes the settings for each match
    /// </summary>
    public class MatchOptions
    {
        public MatchOptions(bool isTrialMode)
        {
            // Index 1 selects 300 seconds, a five-minute match.
            MatchLengthID = 1;
            Difficulty = isTrialMode ? GameDifficulty.Easy : GameDifficulty.Normal;
        }

        public MatchOptions(MatchOptions from) 
        {
            MatchLengthID = from.MatchLengthID;
            PassArrow = from.PassArrow;
            Difficulty = from.Difficulty;
            ManualPassAssistPlayer1 = from.ManualPassAssistPlayer1;
            ManualPassAssistPlayer2 = from.ManualPassAssistPlayer2;
        }

        public int MatchLengthInSeconds
        {
            get 
            {
                // A negative index returns int.MaxValue instead of reading the table.
                if (MatchLengthID >= 0)
                    return GlobalData.MatchLengths[MatchLengthID];
                else
                    return int.MaxValue;
            }
        }

        public int MatchLengthInMinutes
        {
            get
            {
                // Uses integer division by 60, so 120 seconds gives 2 and 300 gives 5.
                if (MatchLengthID >= 0)
                    return GlobalData.MatchLengths[MatchLengthID] / 60;
                else
                    return int.MaxValue;
            }
        }

        public int MatchLengthID;
        public bool PassArrow = true;
        public bool ManualPassAssistPlayer1;
        public bool ManualPassAssistPlayer2;
        public GameDifficulty Difficulty;
    }
}
