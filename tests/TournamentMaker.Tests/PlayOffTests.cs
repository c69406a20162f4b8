/*
 * Runs four-team play-offs from Fixtures.NewPlayOff, whose first round is A–B and C–D, through
 * their commands.
 */
using System.Linq;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;
using Xunit;

namespace TournamentMaker.Tests
{
    public class PlayOffTests : WorkingDirectory
    {
        [Fact]
        public void SemifinalLosersPlayForThirdPlaceThenWinnersPlayTheFinal()
        {
            var playOff = Fixtures.NewPlayOff("A", "B", "C", "D");
            Assert.Equal("Semifinal", playOff.SessionRoundHeader);

            // A drawn started match blocks both the next round and the final ranking.
            Assert.False(playOff.NextRoundCommand.CanExecute(null));
            // A's goal settles A–B, but C–D is still 0-0, so NextRound stays disabled until D
            // scores too.
            playOff.AddGoalCommand.Execute(playOff.StartedMatches[0].Team1);
            Assert.False(playOff.NextRoundCommand.CanExecute(null));
            playOff.AddGoalCommand.Execute(playOff.StartedMatches[1].Team2);
            playOff.NextRoundCommand.Execute(null);

            Assert.Equal("3rd place match", playOff.SessionRoundHeader);
            var thirdPlace = Assert.Single(playOff.StartedMatches);
            // The semifinal losers, B and C, play for third place before the winners, A and D,
            // meet in the final.
            Assert.Equal(("B", "C"), (thirdPlace.Team1.Team.Name, thirdPlace.Team2.Team.Name));
            Assert.False(playOff.NextRoundCommand.CanExecute(null));
            playOff.AddGoalCommand.Execute(thirdPlace.Team2);
            playOff.NextRoundCommand.Execute(null);

            Assert.Equal("Final", playOff.SessionRoundHeader);
            var final = Assert.Single(playOff.StartedMatches);
            Assert.Equal(("A", "D"), (final.Team1.Team.Name, final.Team2.Team.Name));
            Assert.False(playOff.FinalRankingCommand.CanExecute(null));
            playOff.AddGoalCommand.Execute(final.Team1);
            // Once the final has a winner, the final ranking is enabled and no further round is.
            Assert.True(playOff.FinalRankingCommand.CanExecute(null));
            Assert.False(playOff.NextRoundCommand.CanExecute(null));
        }

        [Fact]
        public void SavedStandingsListRankOneFirst()
        {
            var playOff = Fixtures.NewPlayOff("A", "B", "C", "D");
            // Only D's goal is entered, leaving A–B level; the saved standings are expected in
            // rank order 1 to 4 with D first.
            playOff.AddGoalCommand.Execute(playOff.StartedMatches[1].Team2);

            playOff.SaveRoundCommand.Execute(null);

            Assert.Equal(new[] { 1, 2, 3, 4 }, playOff.TeamsRanking.Select(t => t.Rank));
            Assert.Equal("D", playOff.TeamsRanking[0].Name);
        }
    }
}
