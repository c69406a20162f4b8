/*
 * Tests TournamentsDAL and HomeVM against data written in the per-test working directory. Teams
 * come back in insertion order and can be deleted by id. The home view counts saved tournaments. A
 * deleted tournament's id is not handed out again. Saved matches keep their round, session, goals,
 * status and teams. Matches whose teams were deleted show the dummy placeholder. The tests call
 * InitializeDataSet again between writing and checking.
 */
using System.Collections.Generic;
using System.Linq;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;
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

            // The expected order is insertion order (Lions, Tigers, Bears), not ordered by name or
            // id.
            dal.InitializeDataSet();
            Assert.Equal(new[] { "Lions", "Tigers", "Bears" }, dal.GetListOfTeams().Select(t => t.Name));

            // Only Id is set on the team passed for deletion, so this expects deletion to match by
            // id alone: Tigers (2) goes, leaving ids 1 and 3.
            dal.DeleteSelectedTeams(new List<Team> { new Team { Id = 2 } });
            dal.InitializeDataSet();
            Assert.Equal(new[] { 1, 3 }, dal.GetListOfTeams().Select(t => t.Id));
        }

        [Fact]
        public void HomeCountsTheSavedTournaments()
        {
            var home = new HomeVM();
            home.InitializeDataSet();
            Assert.Equal(0, home.GetSavedTournaments());

            Fixtures.SaveTournament(ETournamentType.League, "A", "B");
            Fixtures.SaveTournament(ETournamentType.PlayOff, "C", "D", "E", "F");

            // A fresh HomeVM is built and initialised, so the count of 2 covers both saves, not
            // what the first instance read.
            home = new HomeVM();
            home.InitializeDataSet();
            Assert.Equal(2, home.GetSavedTournaments());
        }

        [Fact]
        public void TournamentsTakeTheNextIdAndKeepTheirTeamsAndMatches()
        {
            Assert.Equal(1, Fixtures.SaveTournament(ETournamentType.League, "A", "B").Id);
            Assert.Equal(2, Fixtures.SaveTournament(ETournamentType.League, "C", "D").Id);
            var dal = new TournamentsDAL();
            // With tournaments 1 and 2 saved, deleting 1 and saving another must give 3, so the
            // freed id 1 is not reused.
            dal.DeleteTournament(1);
            var tournament = Fixtures.SaveTournament(ETournamentType.League, "E", "F");
            Assert.Equal(3, tournament.Id);

            var teams = tournament.Teams.Select(t => new TournamentTeam(t)).ToList();
            var started = Fixtures.NewMatch(1, 1, teams[0], teams[1], MatchStatus.Started);
            started.Team1Goals = 2;
            started.Team2Goals = 1;
            // The goals of the Initiated match are never set, so it is expected back as 0-0, with
            // F as Team1 and E as Team2.
            var initiated = Fixtures.NewMatch(2, 2, teams[1], teams[0], MatchStatus.Initiated);
            dal.SaveMatches(tournament.Id, new List<Match> { started, initiated });

            dal.InitializeDataSet();
            Assert.Equal(new[] { "E", "F" }, dal.GetAllSavedTournaments().Single(t => t.Id == 3).Teams.Select(t => t.Name));
            var matches = dal.GetMatches(tournament.Id);
            Assert.Equal(
                new[] { (1, 1, 2, 1, MatchStatus.Started, "E", "F"), (2, 2, 0, 0, MatchStatus.Initiated, "F", "E") },
                matches.Select(m => (m.RoundNumber.Value, m.SessionNumber, m.Team1Goals, m.Team2Goals, m.Status, m.Team1.Team.Name, m.Team2.Team.Name)));
        }

        [Fact]
        public void MatchesOfDeletedTeamsGetThePlaceholder()
        {
            var tournament = Fixtures.SaveTournament(ETournamentType.League, "A", "B", "C");
            var teams = tournament.Teams.Select(t => new TournamentTeam(t)).ToList();
            // The bye slot uses int.MaxValue as its id, as Fixtures.NewLeague does, which keeps it
            // clear of the small ids the fixture gives saved teams.
            var bye = new TournamentTeam { Id = int.MaxValue, Name = "Dummy team", IsDummyTeam = true };
            var dal = new TournamentsDAL();
            dal.SaveMatches(tournament.Id, new List<Match>
            {
                Fixtures.NewMatch(1, 1, teams[0], teams[1], MatchStatus.Started),
                Fixtures.NewMatch(1, 1, teams[2], bye, MatchStatus.Started)
            });
            // A and C are deleted while their matches stay saved; only B survives.
            dal.DeleteSelectedTeams(new List<Team> { tournament.Teams[0], tournament.Teams[2] });

            var matches = dal.GetMatches(tournament.Id);

            // Both deleted teams and the bye come back flagged as dummy teams named "Dummy team",
            // so the first match reads Dummy team vs B and the second is dummy on both sides.
            Assert.Equal(new[] { (true, false), (true, true) }, matches.Select(m => (m.Team1.Team.IsDummyTeam, m.Team2.Team.IsDummyTeam)));
            Assert.Equal(new[] { ("Dummy team", "B"), ("Dummy team", "Dummy team") }, matches.Select(m => (m.Team1.Team.Name, m.Team2.Team.Name)));
        }
    }
}
