using System.Collections.Generic;
using System.Linq;
using TournamentMaker.Models;
using Xunit;

namespace TournamentMaker.Tests
{
    public class DataTests : WorkingDirectory
    {
        [Fact]
        public void TeamsAreSavedReadBackAndDeleted()
        {
            var dal = new TournamentsDAL();
            dal.InitializeDataSet();
            dal.InsertNewTeam(new Team { Id = 1, Name = "Lions" });
            dal.InsertNewTeam(new Team { Id = 2, Name = "Tigers" });
            dal.InsertNewTeam(new Team { Id = 3, Name = "Bears" });

            dal.InitializeDataSet();
            Assert.Equal(new[] { "Lions", "Tigers", "Bears" }, dal.GetListOfTeams().Select(t => t.Name));

            dal.DeleteSelectedTeams(new List<Team> { new Team { Id = 2 } });
            dal.InitializeDataSet();
            Assert.Equal(new[] { 1, 3 }, dal.GetListOfTeams().Select(t => t.Id));
        }
    }
}
