/*
 * Builds the saved starting data for the tests. SaveTournament inserts new teams and a tournament
 * through TournamentsDAL. NewLeague and NewPlayOff call it, then lay out the view model's matches
 * and save them. NewMatch links a match to its two team slots. Each helper creates its own
 * TournamentsDAL instead of sharing one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Tests
{
    /// <summary>
    /// Saves teams and a tournament through TournamentsDAL and builds the league and play-off view
    /// models as Views/CreateTournament.xaml.cs does.
    /// </summary>
    internal static class Fixtures
    {
        internal static Tournament SaveTournament(ETournamentType type, params string[] teamNames)
        {
            var dal = new TournamentsDAL();
            dal.InitializeDataSet();
            // Team ids continue after the highest saved id, or start at 1 when none exist; e.g.
            // with teams 1 and 2 saved, names "C", "D" get ids 3 and 4.
            var nextId = dal.GetListOfTeams().Select(t => t.Id).DefaultIfEmpty(0).Max() + 1;
            var teams = teamNames.Select((name, i) => new Team { Id = nextId + i, Name = name }).ToList();
            teams.ForEach(team => dal.InsertNewTeam(team));
            // The tournament is named after its type, which LoadTournamentTests reads back as
            // "PlayOff"; the logo is an empty byte array.
            var tournament = new Tournament
            {
                Name = type.ToString(),
                Type = (int)type,
                NoOfTeams = teams.Count,
                Teams = teams,
                CreationDate = DateTime.Now,
                LogoImage = new byte[0]
            };
            // The id returned by CreateTournament is written back into the object the caller
            // receives.
            tournament.Id = dal.CreateTournament(tournament);
            return tournament;
        }

        /// <summary>
        /// A bye team for an odd count (in Teams[0] only), a home-and-away round robin by the
        /// circle method, round 1 started and the matches saved.
        /// </summary>
        internal static LeagueMatchVM NewLeague(params string[] teamNames)
        {
            var tournament = SaveTournament(ETournamentType.League, teamNames);
            var slots = tournament.Teams.Select(t => new TournamentTeam(t)).ToList();
            var vm = new LeagueMatchVM { Tournament = tournament, Round = 1, Session = 1 };
            vm.TeamsRanking = new ObservableCollection<TournamentTeam>(slots);
            // TeamsRanking was filled before this, so a bye slot added for an odd count is paired
            // but never ranked; A, B, C becomes four slots.
            if (slots.Count % 2 != 0)
            {
                slots.Add(new TournamentTeam { Id = int.MaxValue, Name = "Dummy team", IsDummyTeam = true });
            }
            vm.Teams = new List<List<TournamentTeam>> { slots };
            vm.Matches = new List<Match>();
            int n = slots.Count;
            // Circle method: slot n-1 stays fixed and the rest rotate. For k = 0 it meets slot
            // round mod (n-1); otherwise slot (round+k) meets slot (round-k), both mod n-1. For A,
            // B, C plus bye (n = 4), round 1 is bye–A and B–C, and round 2 is bye–B and C–A.
            for (int round = 0; round < n - 1; round++)
            {
                for (int k = 0; k < n / 2; k++)
                {
                    var first = slots[k == 0 ? n - 1 : (round + k) % (n - 1)];
                    var second = slots[(round - k + n - 1) % (n - 1)];
                    vm.Matches.Add(NewMatch(round + 1, 1, first, second, round == 0 ? MatchStatus.Started : MatchStatus.Initiated));
                    // Each return leg is numbered round + n with the sides swapped. For n = 4 the
                    // first legs are rounds 1–3 in session 1 and the return legs are rounds 4–6 in
                    // session 2.
                    vm.Matches.Add(NewMatch(round + n, 2, second, first, MatchStatus.Initiated));
                }
            }
            new TournamentsDAL().SaveMatches(tournament.Id, vm.Matches);
            return vm;
        }

        /// <summary>
        /// First-round pairs in list order, all started, and the matches saved.
        /// </summary>
        internal static PlayOffMatchVM NewPlayOff(params string[] teamNames)
        {
            var tournament = SaveTournament(ETournamentType.PlayOff, teamNames);
            var teams = tournament.Teams.Select(t => new TournamentTeam(t)).ToList();
            var vm = new PlayOffMatchVM { Tournament = tournament, Round = 1 };
            vm.Teams = new List<List<TournamentTeam>> { teams };
            vm.TeamsRanking = new ObservableCollection<TournamentTeam>(teams);
            vm.Matches = new List<Match>();
            // Expects an even team count; pairs are taken as 0–1, 2–3, …, so A, B, C, D gives A–B
            // and C–D.
            for (int i = 0; i < teams.Count; i += 2)
            {
                vm.Matches.Add(NewMatch(1, 1, teams[i], teams[i + 1], MatchStatus.Started));
            }
            new TournamentsDAL().SaveMatches(tournament.Id, vm.Matches);
            return vm;
        }

        internal static Match NewMatch(int round, int session, TournamentTeam team1, TournamentTeam team2, MatchStatus status)
        {
            // Each match gets a new Guid, and both slot records carry it as their MatchId.
            var match = new Match { Id = Guid.NewGuid(), RoundNumber = round, SessionNumber = session, Status = status };
            match.Team1 = new MatchTournamentTeam { MatchId = match.Id, Team = team1 };
            match.Team2 = new MatchTournamentTeam { MatchId = match.Id, Team = team2 };
            return match;
        }
    }
}
