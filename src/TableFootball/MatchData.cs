/*
 * Describes one match inside a competition: which two gamers play, the score, and completion
 * flags. Teams are not stored here but looked up through the competition from each gamer's TeamID.
 * Because of that, the winner, loser and team properties depend on the gamers array and the shared
 * team list. Score.X belongs to gamer 1 and Score.Y to gamer 2.
 */
using System;
using Microsoft.Xna.Framework;

namespace Telvetro.TableFootball
{
    /// <summary>
    /// Contains all data associated with a match.
    /// </summary>
    public class MatchData
    {
        public readonly CompetitionData Competition;

        public MatchOptions MatchOptions;

        public int GamerID1, GamerID2; // index into competition gamer array
        public Point Score;
        public bool IsComplete;

        /// <summary>
        /// result was a coin toss, not an actual score
        /// </summary>
        public bool IsRandomResult;

        public bool HasHumanPlayer
        {
            // Indexes the gamers array directly, so both gamer IDs must be assigned and not -1.
            get { return Competition.Gamers[GamerID1].IsHumanPlayer || Competition.Gamers[GamerID2].IsHumanPlayer; }
        }

        public bool IsSpectator
        {
            get { return !HasHumanPlayer; }
        }

        public TeamData Team1
        {
            get
            {
                return Competition.GetTeam(GamerID1);
            }
        }
        public TeamData Team2
        {
            get
            {
                return Competition.GetTeam(GamerID2);
            }
        }

        public int TotalPlayerCount
        {
            get
            {
                // Both teams must be set, because a gamer without a team makes Team1 or Team2
                // null.
                return Team1.TeamSize + Team2.TeamSize;
            }
        }
        public int WinnerID
        {
            get
            {
                // A draw gives -1. Otherwise the side with more goals wins: Score (3, 1) gives
                // GamerID1 and (0, 2) gives GamerID2.
                return IsDraw ? -1 : (Score.X > Score.Y ? GamerID1 : GamerID2);
            }
        }

        public int LoserID
        {
            get
            {
                return IsDraw? -1 : (Score.X < Score.Y ? GamerID1 : GamerID2);
            }
        }

        public TeamData WinningTeam
        {
            get
            {
                // Draws give null. Otherwise the winner's TeamID indexes the competition's team
                // list.
                return IsDraw ? null :
                    Competition.Teams[Competition.Gamers[WinnerID].TeamID];
            }
        }
        public TeamData LosingTeam
        {
            get
            {
                return IsDraw ? null :
                    Competition.Teams[Competition.Gamers[LoserID].TeamID];
            }
        }

        public bool IsDraw
        {
            get
            {
                return Score.X == Score.Y;
            }
        }

        public MatchData(CompetitionData compData)
        {
            if (compData == null)
                throw new ArgumentNullException("compData");

            Competition = compData;
        }

        public void Reset()
        {
            // Clears only the score and completion flag; gamers, options and IsRandomResult keep
            // their values.
            Score = Point.Zero;
            IsComplete = false;
        }
        
        /// <summary>
        /// Assigns the two gamers to the match and gives each a different random team.
        /// </summary>
        public void RandomizeMatchData(int gamerID1, int gamerID2)
        {
            GamerID1 = gamerID1;
            GamerID2 = gamerID2;
            // Team1 is derived from gamer 1's TeamID, so that ID is set before the loop compares
            // against it.
            Competition.Gamers[GamerID1].TeamID = Competition.GetRandomTeamIndex();
            do
            {
                Competition.Gamers[GamerID2].TeamID = Competition.GetRandomTeamIndex();
            } while (Team2 == Team1);
        }
    }
}
