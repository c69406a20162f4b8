/*
 * Tests LoadTournamentVM with a saved two-team league (id 1) and a four-team play-off (id 2), both
 * listed with their teams. Load is disabled with none or both selected and enabled with one, and
 * Delete is disabled with none. Deleting the selected league also removes its matches and team
 * links, while the play-off's two matches stay.
 */
using System.Linq;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;
using Xunit;

namespace TournamentMaker.Tests
{
    public class LoadTournamentTests : WorkingDirectory
    {
        [Fact]
        public void SavedTournamentsAreListedAndTheSelectedOnesDeleted()
        {
            var league = Fixtures.NewLeague("A", "B");
            Fixtures.NewPlayOff("C", "D", "E", "F");
            var dal = new TournamentsDAL();
            dal.InitializeDataSet();

            var load = new LoadTournamentVM();
            Assert.Equal(new[] { "A B", "C D E F" }, load.Tournaments.Select(t => string.Join(" ", t.Teams.Select(team => team.Name))));
            Assert.False(load.LoadCommand.CanExecute(null));
            Assert.False(load.DeleteCommand.CanExecute(null));
            load.Tournaments.ToList().ForEach(t => t.IsSelected = true);
            Assert.False(load.LoadCommand.CanExecute(null));
            load.Tournaments[1].IsSelected = false;
            Assert.True(load.LoadCommand.CanExecute(null));

            load.DeleteCommand.Execute(null);

            Assert.Equal("PlayOff", Assert.Single(load.Tournaments).Name);
            dal.InitializeDataSet();
            Assert.Empty(dal.GetMatches(league.Tournament.Id));
            Assert.Empty(dal.GetDataSource().Tables["TournamentTeams"].Select("TournamentId = " + league.Tournament.Id));
            Assert.Equal(2, dal.GetMatches(2).Count);
        }
    }
}
