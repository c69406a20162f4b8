/*
 * Drives three-team leagues from Fixtures.NewLeague through their commands. The tests check
 * scoring, the standings after a saved round, round and session progression, shared ranks and the
 * tie-break rule. With three teams the fixture adds a bye slot, so each round has one real match,
 * and the league spans six rounds over two sessions.
 */
using System.Linq;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;
using Xunit;

namespace TournamentMaker.Tests
{
    public class LeagueTests : WorkingDirectory
    {
        [Fact]
        public void ALeagueIsPlayedRoundByRound()
        {
            var league = Fixtures.NewLeague("A", "B", "C");

            // Round 1 is B against C; A meets the bye team, which is left out.
            var match = Assert.Single(league.StartedMatches);
            Assert.Equal(("B", "C"), (match.Team1.Team.Name, match.Team2.Team.Name));
            // Two goals added and one removed leave Team1 on 1; removing a goal from Team2 at 0
            // leaves it at 0.
            league.AddGoalCommand.Execute(match.Team1);
            league.AddGoalCommand.Execute(match.Team1);
            league.RemoveGoalCommand.Execute(match.Team1);
            league.RemoveGoalCommand.Execute(match.Team2);
            Assert.Equal((1, 0), (match.Team1Goals, match.Team2Goals));

            // After round 1, B has 3 points for its 1-0 win; A, whose only match was the bye,
            // ranks above C, who lost.
            league.SaveRoundCommand.Execute(null);
            Assert.Equal(new[] { ("B", 3, "1"), ("A", 0, "2"), ("C", 0, "3") },
                league.TeamsRanking.Select(t => (t.Name, t.Points, t.RankSummary)));
            var dal = new TournamentsDAL();
            dal.InitializeDataSet();
            // The saved score is read back by match id through a separate TournamentsDAL.
            Assert.Equal(1, dal.GetMatches(league.Tournament.Id).Single(m => m.Id == match.Id).Team1Goals);

            Assert.False(league.FinalRankingCommand.CanExecute(null));
            // Moving on marks the started match Completed and goes to round 2, still session 1,
            // where C meets A.
            league.NextRoundCommand.Execute(null);
            Assert.Equal(MatchStatus.Completed, match.Status);
            Assert.Equal((2, 1, "Session :1 Round : 2"), (league.Round, league.Session, league.SessionRoundHeader));
            Assert.Equal(("C", "A"), (league.StartedMatches.Single().Team1.Team.Name, league.StartedMatches.Single().Team2.Team.Name));

            // Advancing until NextRound is disabled ends at round 6 in session 2, the last
            // return-leg round; only then is the final ranking enabled.
            while (league.NextRoundCommand.CanExecute(null))
            {
                league.NextRoundCommand.Execute(null);
            }
            Assert.Equal((6, 2), (league.Round, league.Session));
            Assert.True(league.FinalRankingCommand.CanExecute(null));
        }

        [Fact]
        public void TheFinalRankingLeavesOutTheByeTeam()
        {
            var league = Fixtures.NewLeague("A", "B", "C");

            // league.Teams[0] is the fixture's slot list, which holds the bye as its fourth entry,
            // so the assertion expects FinalRankingVM to drop it.
            var finalRanking = new FinalRankingVM { Teams = league.Teams[0] };

            Assert.Equal(new[] { "A", "B", "C" }, finalRanking.Teams.Select(t => t.Name));
        }

        [Fact]
        public void TeamsLevelOnPointsAndGoalsShareTheirRank()
        {
            var league = Fixtures.NewLeague("A", "B", "C");

            // Saving with B–C still 0-0 gives B and C a point each, level on goals, so they share
            // rank "1-2" and A is third.
            league.SaveRoundCommand.Execute(null);

            Assert.Equal(new[] { ("B", "1-2"), ("C", "1-2"), ("A", "3") },
                league.TeamsRanking.Select(t => (t.Name, t.RankSummary)));
        }

        [Theory]
        [InlineData(RankSelectionEnum.Scored, "B")]
        [InlineData(RankSelectionEnum.ScoredMinusReceived, "A")]
        public void TheSelectedRuleBreaksTiesOnPoints(RankSelectionEnum rule, string leader)
        {
            var league = Fixtures.NewLeague("A", "B", "C");
            league.SelectedRule = rule;
            // A and B draw and both beat C: A by 2-0, B by 4-3 (more scored, worse difference).
            SetResult(league, "A", "B", 0, 0);
            SetResult(league, "A", "C", 2, 0);
            SetResult(league, "B", "C", 4, 3);

            // A and B both have 4 points. By goals scored B leads with 4 to A's 2. By goal
            // difference A leads with +2 to B's +1.
            league.EvaluateSeasonResults();

            Assert.Equal(leader, league.TeamsRanking.Single(t => t.Rank == 1).Name);
        }

        private static void SetResult(LeagueMatchVM league, string home, string away, int homeGoals, int awayGoals)
        {
            // Matches the pair in either order; the first leg of each pair is added before its
            // return leg, so this finds the first leg.
            var match = league.Matches.First(m => new[] { m.Team1.Team.Name, m.Team2.Team.Name }.OrderBy(n => n).SequenceEqual(new[] { home, away }));
            match.Status = MatchStatus.Completed;
            // Goals are assigned by name, so the result is right whichever side the match lists
            // the home team on.
            match.Team1Goals = match.Team1.Team.Name == home ? homeGoals : awayGoals;
            match.Team2Goals = match.Team1.Team.Name == home ? awayGoals : homeGoals;
        }
    }
}
