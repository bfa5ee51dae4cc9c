/*
 * Tests the table football data: CompetitionData builds gamers and a copy of the match options for
 * its type, then queues matches and steps through them to an overall winner. MatchData derives
 * winner, loser and draw from its score and picks random teams, fewer in trial mode. MatchOptions,
 * GlobalData and TeamData helpers are checked too. The constructor refills the static GlobalData
 * lists before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Telvetro.TableFootball;
using Xunit;

namespace Telvetro.Tests
{
    public class TableFootballTests
    {
        public TableFootballTests()
        {
            // what the game's asset load fills
            GlobalData.Teams = Enumerable.Range(0, 9).Select(i => new TeamData("Team " + i)).ToList();
            GlobalData.Formations = Enumerable.Range(0, 6).Select(i => new FormationData { Name = "F" + i }).ToList();
            GlobalData.QuickMatchOptions = new MatchOptions(false) { MatchLengthID = 2 };
            // Quick options use length ID 2 and World Cup ones ID 4, which lets the tests tell
            // which set a competition copied.
            GlobalData.WorldCupMatchOptions = new MatchOptions(false) { MatchLengthID = 4 };
        }

        [Fact]
        public void CompetitionIsPlayedToItsEnd()
        {
            CompetitionData competition = new CompetitionData(CompetitionType.Quick, 3, null);
            Assert.Equal("Quick", competition.Name);
            // The competition holds its own copy of the quick options, not the shared object.
            Assert.NotSame(GlobalData.QuickMatchOptions, competition.MatchOptions);
            Assert.Equal(2, competition.MatchOptions.MatchLengthID);
            Assert.Equal(new[] { 0, 1, 2 }, competition.Gamers.Select(g => g.ID));
            Assert.All(competition.Gamers, g => Assert.Equal(-1, g.TeamID));
            Assert.Same(GlobalData.Teams, competition.Teams);

            MatchData first = competition.AddNewMatch(0, 1);
            MatchData final = competition.AddNewMatch(1, 2);
            for (int i = 0; i < 3; i++)
            {
                competition.Gamers[i].TeamID = i;
            }
            // Only gamer 0 has a controller, so the first match counts as having a human, and the
            // final, between gamers 1 and 2, only as one to watch.
            competition.Gamers[0].ControllingPlayer = PlayerIndex.One;

            Assert.Same(first, competition.CurrentMatch);
            Assert.Equal(2, competition.MatchesRemaining);
            Assert.True(first.HasHumanPlayer);
            Assert.True(final.IsSpectator);
            Assert.Equal(22, first.TotalPlayerCount);
            first.Score = new Point(2, 1);
            // A score of 2 to 1 makes gamer 0 the winner, and the winning team is the one gamer 0
            // picked, team 0.
            Assert.Equal((0, 1), (first.WinnerID, first.LoserID));
            Assert.Same(GlobalData.Teams[0], first.WinningTeam);
            Assert.Same(GlobalData.Teams[1], first.LosingTeam);
            competition.MatchCompleted();
            Assert.True(first.IsComplete);
            Assert.Null(competition.WinningTeam);

            competition.StepToNextMatch();
            Assert.True(competition.IsFinalMatch);
            final.Score = new Point(0, 3);
            competition.MatchCompleted();
            competition.StepToNextMatch();
            // The extra step after the last match is expected to do no harm and leave no current
            // match.
            competition.StepToNextMatch();

            Assert.True(competition.IsComplete);
            Assert.Null(competition.CurrentMatch);
            Assert.Equal(0, competition.MatchesRemaining);
            // Gamer 2 won the final 3 to 0, so its team 2 wins the competition.
            Assert.Same(GlobalData.Teams[2], competition.WinningTeam);
            first.Reset();
            Assert.False(first.IsComplete);
            Assert.Equal(Point.Zero, first.Score);
        }

        [Fact]
        public void CompetitionTypesAndArgumentChecks()
        {
            CompetitionData practice = new CompetitionData(CompetitionType.Practice, 2, null);
            CompetitionData worldCup = new CompetitionData(CompetitionType.WorldCup, 2, null);
            // Practice is expected to carry length ID 4, like the World Cup options, not the 2 of
            // the quick options.
            Assert.Equal(("Practice", 4), (practice.Name, practice.MatchOptions.MatchLengthID));
            Assert.Equal(("World Cup", 4), (worldCup.Name, worldCup.MatchOptions.MatchLengthID));
            Assert.Throws<ArgumentException>(() => new CompetitionData(CompetitionType.Quick, 1, null));

            // With two gamers only IDs 0 and 1 are valid, and a gamer cannot meet itself.
            Assert.Throws<ArgumentException>(() => practice.AddNewMatch(0, 2));
            Assert.Throws<ArgumentException>(() => practice.AddNewMatch(2, 0));
            Assert.Throws<ArgumentException>(() => practice.AddNewMatch(1, 1));
            // Called with no gamers, the match has -1 for its first gamer.
            Assert.Equal(-1, practice.AddNewMatch().GamerID1);
        }

        [Fact]
        public void DrawHasNoWinnerNorLoser()
        {
            CompetitionData competition = new CompetitionData(CompetitionType.Quick, 2, null);
            MatchData match = competition.AddNewMatch(0, 1);
            match.Score = new Point(1, 1);

            Assert.True(match.IsDraw);
            Assert.Equal((-1, -1), (match.WinnerID, match.LoserID));
            Assert.Null(match.WinningTeam);
            Assert.Null(match.LosingTeam);
        }

        [Fact]
        public void TrialModeLimitsRandomTeamsAndFormations()
        {
            CompetitionData competition = new CompetitionData(CompetitionType.Quick, 2, null);
            MatchData match = competition.AddNewMatch(0, 1);
            HashSet<int> trialTeams = new HashSet<int>();
            HashSet<int> boughtTeams = new HashSet<int>();
            try
            {
                // Teams are random, so 200 rounds are used to reach every allowed team in each
                // mode.
                for (int i = 0; i < 200; i++)
                {
                    Guide.IsTrialMode = true;
                    match.RandomizeMatchData(0, 1);
                    Assert.NotSame(match.Team1, match.Team2);
                    trialTeams.Add(competition.Gamers[0].TeamID);
                    trialTeams.Add(competition.Gamers[1].TeamID);
                    Assert.InRange(competition.GetRandomFormationIndex(), 0, 3);
                    Assert.Equal(GameDifficulty.Easy, new MatchOptions(Guide.IsTrialMode).Difficulty);

                    Guide.IsTrialMode = false;
                    match.RandomizeMatchData(0, 1);
                    boughtTeams.Add(competition.Gamers[0].TeamID);
                }
            }
            finally
            {
                // Puts the global trial flag back to true even if an assertion fails.
                Guide.IsTrialMode = true;
            }
            // Trial mode draws only from teams 5 to 8, four of the nine, while the full game
            // reaches all nine.
            Assert.Equal(new[] { 5, 6, 7, 8 }, trialTeams.OrderBy(t => t));
            Assert.Equal(9, boughtTeams.Count);
        }

        [Fact]
        public void OptionsAndTeamData()
        {
            MatchOptions options = new MatchOptions(false) { PassArrow = false, ManualPassAssistPlayer2 = true };
            MatchOptions copy = new MatchOptions(options);
            // The default length maps to 300 seconds, that is 5 minutes, and the copy keeps the
            // pass settings set on the source.
            Assert.Equal((300, 5, GameDifficulty.Normal), (copy.MatchLengthInSeconds, copy.MatchLengthInMinutes, copy.Difficulty));
            Assert.Equal((false, false, true), (copy.PassArrow, copy.ManualPassAssistPlayer1, copy.ManualPassAssistPlayer2));
            copy.MatchLengthID = -1;
            // A length ID of -1 means no limit, given as int.MaxValue in both units.
            Assert.Equal((int.MaxValue, int.MaxValue), (copy.MatchLengthInSeconds, copy.MatchLengthInMinutes));

            GlobalData.FormationStats = new[] { new FormationStats { Name = "4-4-2" }, new FormationStats { Name = "3-5-2" } };
            Assert.Equal(1, GlobalData.GetFormationStat("3-5-2"));
            // Lookup returns the index by name, or -1 when no stat has that name.
            Assert.Equal(-1, GlobalData.GetFormationStat("5-4-1"));

            TeamData team = new TeamData("Cote d'Ivoire") { FormationID = 3 };
            // Spaces and the apostrophe are dropped from the name to build texture paths under
            // Flags and TeamColors.
            Assert.Equal("Textures\\Flags\\CotedIvoire", team.GetFlagTextureName());
            Assert.Equal("Textures\\TeamColors\\CotedIvoire", team.GetShirtTextureName());
            Assert.Same(GlobalData.Formations[3], team.Formation);

            AvatarDescription male = new AvatarDescription();
            AvatarDescription female = new AvatarDescription();
            team.AvatarDescription = male;
            // Toggling to female clears the avatar, and toggling back to male brings back the male
            // avatar set earlier.
            team.ToggleSex();
            Assert.Equal(AvatarBodyType.Female, team.Sex);
            Assert.Null(team.AvatarDescription);
            team.AvatarDescription = female;
            team.ToggleSex();
            Assert.Same(male, team.AvatarDescription);
        }
    }
}
