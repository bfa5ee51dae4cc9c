/*
 * Tracks one competition: its match options, its gamers, the shared team list and an ordered list
 * of matches walked by a cursor. The constructor copies the global options for the chosen type and
 * creates gamers with no team. AddNewMatch appends matches, MatchCompleted marks the current one,
 * and StepToNextMatch advances the cursor until it passes the end. At that point IsComplete turns
 * true and WinningTeam reads the last match. Random team and formation picks are narrowed while
 * the game runs in trial mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvetro.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Telvetro.TableFootball
{
    public enum CompetitionType
    {
        Quick,
        WorldCup,
        Practice,
    }

    public class CompetitionData
    {
        public readonly CompetitionType Type;

        /// <summary>
        /// parameters for this competition
        /// </summary>
        public readonly MatchOptions MatchOptions;

        /// <summary>
        /// all players involved in the competition
        /// </summary>
        public readonly GamerData[] Gamers;
        /// <summary>
        /// Refers to the same list object as GlobalData.Teams, so a change made through either one
        /// is seen by both.
        /// </summary>
        public readonly List<TeamData> Teams;

        /// <summary>
        /// list of all matches (complete or incomplete)
        /// </summary>
        public readonly List<MatchData> Matches;

        public string Name;

        /// <summary>
        /// index of the current ongoing match
        /// </summary>
        public int CurrentMatchID;

        public MatchData CurrentMatch
        {
            get
            {
                // Returns null once the cursor has passed the last match, so callers must check
                // the result before using it.
                if (CurrentMatchID >= Matches.Count)
                    return null;
                return Matches[CurrentMatchID];
            }
        }

        public bool IsComplete
        {
            get
            {
                return CurrentMatchID >= Matches.Count;
            }
        }

        public bool IsFinalMatch
        {
            get
            {
                // With no matches, Count - 1 is -1, so this is false for any non-negative cursor.
                return CurrentMatchID == Matches.Count - 1;
            }
        }


        public int MatchesRemaining
        {
            get
            {
                // StepToNextMatch stops the cursor at Matches.Count, so through it this bottoms
                // out at zero. With 3 matches and the cursor at 1, it gives 2, counting the
                // current match.
                return Matches.Count - CurrentMatchID;
            }
        }

        public TeamData WinningTeam
        {
            get
            {
                if (!IsComplete)
                    return null;

                // The last match decides the competition, and a draw there yields null.
                return Matches[Matches.Count - 1].WinningTeam;
            }
        }

        public CompetitionData() { }
        public CompetitionData(CompetitionType type, int numberOfPlayers, ContentManager content)
        {
            if (numberOfPlayers < 2)
                throw new ArgumentException("competition requires at least 2 gamers");
       
            Type = type;

            if (type == CompetitionType.Quick)
            {
                // Copying means changes to this competition's options do not alter the global
                // defaults.
                MatchOptions = new MatchOptions(GlobalData.QuickMatchOptions);
                Name = "Quick";
            }
            else if (type == CompetitionType.Practice)
            {
                // Practice uses the World Cup options but keeps its own name.
                MatchOptions = new MatchOptions(GlobalData.WorldCupMatchOptions);
                Name = "Practice";
            }
            else
            {
                MatchOptions = new MatchOptions(GlobalData.WorldCupMatchOptions);
                Name = "World Cup";
            }

            Gamers = new GamerData[numberOfPlayers];

            for (int i = 0; i < numberOfPlayers; i++)
            {
                Gamers[i] = new GamerData();
                Gamers[i].ID = i;
                // TeamID -1 marks a gamer with no team yet, and GetTeam returns null for it.
                Gamers[i].TeamID = -1;
            }

            Matches = new List<MatchData>();
            Teams = GlobalData.Teams; // loaded at global asset load
        }

        public MatchData AddNewMatch()
        {
            // Passing -1 for both leaves the match without gamers, to be set later, for example by
            // MatchData.RandomizeMatchData.
            return AddNewMatch(-1, -1);
        }
        public MatchData AddNewMatch(int gamerID1, int gamerID2)
        {
            if (gamerID1 >= Gamers.Length)
                throw new ArgumentException("gamerID invalid");
            if (gamerID2 >= Gamers.Length)
                throw new ArgumentException("gamerID invalid");
            // A pair of -1 values is allowed as unassigned, but any other equal pair, such as (0,
            // 0), throws.
            if (gamerID1 == gamerID2 && gamerID1 != -1)
                throw new ArgumentException("gamer1 = gamer2");

            MatchData match = new MatchData(this);
            Matches.Add(match);


            match.GamerID1 = gamerID1;
            match.GamerID2 = gamerID2;

            return match;
        }
        public void MatchCompleted()
        {
            // Requires a current match: once the competition is complete, CurrentMatch is null and
            // this line throws.
            CurrentMatch.IsComplete = true;
        }
        public void StepToNextMatch()
        {
            // The guard holds the cursor at Matches.Count, so extra calls after the last match
            // leave it there.
            if (CurrentMatchID < Matches.Count)
                CurrentMatchID++;
        }

        public TeamData GetTeam(int gamerID)
        {
            if (gamerID >= 0 && gamerID < Teams.Count) // spectator/unchosen gets no team
            {
                // A gamer with no team (-1) or with an index outside Teams gets null rather than
                // an exception.
                if (Gamers[gamerID].TeamID < 0 ||
                    Gamers[gamerID].TeamID >= Teams.Count)
                    return null;

                return Teams[Gamers[gamerID].TeamID];
            }

            return null;
        }


        public int GetRandomTeamIndex()
        {
            // Random.Next(5, 9) excludes its upper bound, so trial mode yields only indices 5 to
            // 8, while the full game can return any index into Teams.
            if (Guide.IsTrialMode)
                return CoreGlobals.Random.Next(5, 9); // must contain good spanish and french teams
            else
                return CoreGlobals.Random.Next(Teams.Count);
        }

        public int GetRandomFormationIndex()
        {
            // Trial mode picks only from indices 0 to 3, while the full game can pick any entry of
            // GlobalData.Formations.
            if (Guide.IsTrialMode)
                return CoreGlobals.Random.Next(4); // defensive formations only
            else
                return CoreGlobals.Random.Next(GlobalData.Formations.Count);
        }
    }
}
