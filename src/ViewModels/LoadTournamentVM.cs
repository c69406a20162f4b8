/*
 * Backs the screen that lists saved tournaments. The constructor loads them all from
 * TournamentsDAL and sets up the load, delete and home commands. Selection comes from each
 * Tournament's IsSelected flag. Load rebuilds a league or play-off view model from the stored
 * teams and matches, resumes at the round of any started match, and navigates to its page. Delete
 * removes every ticked tournament and then reloads the whole list from storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using TournamentMaker.Models;
using TournamentMaker.Views;

namespace TournamentMaker.ViewModels
{
    public class LoadTournamentVM : ViewModelBase
    {
        #region PrivateMembers
        private string _notification;
        ObservableCollection<Tournament> _tournaments;
        #endregion
        #region PublicMembers
        public string Notification
        {
            get
            {
                return _notification;
            }
            set
            {

                // The equality check keeps the property from raising a change notification when
                // the same text is assigned again.
                if (_notification != value)
                {

                    _notification = value;
                    RaisePropertyChanged("Notification");
                }
            }
        }
        public ObservableCollection<Tournament> Tournaments
        {
            get
            {
                return _tournaments;
            }
            set
            {
                // This collection is replaced as a whole after a delete, so the setter's
                // notification is what makes the view rebind to the new list.
                if (this._tournaments != value)
                {
                    _tournaments = value;
                    RaisePropertyChanged("Tournaments");
                }

            }
        }
        public RelayCommand LoadCommand { get; set; }
        public RelayCommand DeleteCommand { get; set; }
        public RelayCommand HomeCommand { get; set; }
        #endregion

        #region Constructors
        public LoadTournamentVM()
        {
            TournamentsDAL tournamentsDAL = new TournamentsDAL();
            Tournaments = tournamentsDAL.GetAllSavedTournaments();
            LoadCommand = new RelayCommand(param => this.Load(), a => this.CanLoad());
            DeleteCommand = new RelayCommand(param => this.Delete(), a => this.CanDelete());
            HomeCommand = new RelayCommand(param => this.Home());
        }

        private void Home()
        {
            (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/Home.xaml", UriKind.Relative));

        }
        #endregion
        /// <summary>
        /// Load needs exactly one ticked tournament. With two ticked, the count is 2 and the
        /// command stays disabled.
        /// </summary>
        private bool CanLoad()
        {
            return Tournaments.Count(a => a.IsSelected) == 1;
        }

        private void Delete()
        {

            TournamentsDAL tournamentsDAL = new TournamentsDAL();
            // The Where query is deferred and runs during the foreach. Tournaments is not
            // reassigned until after the loop, so the enumeration is not disturbed.
            IEnumerable<Tournament> selectedTournaments = Tournaments.Where(a => a.IsSelected == true);
            foreach (Tournament t in selectedTournaments)
            {

                tournamentsDAL.DeleteTournament(t.Id);
            }
            // Rather than removing items one by one, the list is fetched again so it matches
            // storage after the deletions.
            Tournaments = tournamentsDAL.GetAllSavedTournaments();

        }

        private bool CanDelete()
        {
            // Delete accepts any number of ticked tournaments from one upward.
            return Tournaments.Count(a => a.IsSelected == true) >= 1;

        }

        private void Load()
        {
            // CanLoad already requires exactly one selection. The null check still stops Load from
            // doing anything if it runs with none ticked.
            Tournament selectedTournament = Tournaments.FirstOrDefault(a => a.IsSelected == true);
            if (selectedTournament != null)
            {
                TournamentsDAL tournamentsDAL = new TournamentsDAL();
                IList<Match> tournamentMatches = tournamentsDAL.GetMatches(selectedTournament.Id);
                // Type is stored as an int and compared against the enum values. A value that
                // matches neither case does nothing and does not navigate.
                switch (selectedTournament.Type)
                {
                    case (int)ETournamentType.League:
                        LeagueMatchVM leagueMatchVM = new LeagueMatchVM();
                        leagueMatchVM.Tournament = selectedTournament;
                        leagueMatchVM.Teams = new List<List<TournamentTeam>>();
                        leagueMatchVM.Round = 1;
                        leagueMatchVM.Teams.Add(new List<TournamentTeam>());
                        foreach (Team team in selectedTournament.Teams)
                        {

                            leagueMatchVM.Teams[0].Add(new TournamentTeam(team));
                        }
                        // The ranking is built before any dummy team is added, so the placeholder
                        // never appears in the standings.
                        leagueMatchVM.TeamsRanking = new ObservableCollection<TournamentTeam>(leagueMatchVM.Teams[0].Where(a => a.IsDummyTeam == false));
                        leagueMatchVM.Matches = tournamentMatches;
                        // An odd number of teams is padded to even with a placeholder team. For
                        // example, 5 teams become 6 entries. The placeholder uses Id int.MaxValue
                        // so it cannot share an id with a real team.
                        if (leagueMatchVM.Teams[0].Count % 2 != 0 )
                        {
                            TournamentTeam dummyTeam = new TournamentTeam();
                            dummyTeam.Id = int.MaxValue;
                            dummyTeam.Name = "Dummy team";
                            dummyTeam.Rank = 0;
                            dummyTeam.Score = 0;
                            dummyTeam.MWin = 0;
                            dummyTeam.IsDummyTeam = true;
                            dummyTeam.MatchStatus = MatchStatus.Initiated;
                            leagueMatchVM.Teams[0].Add(dummyTeam);
                        }
                        leagueMatchVM.EvaluateSeasonResults();
                        // The standings are re-sorted by Rank only after EvaluateSeasonResults has
                        // run over the loaded matches.
                        leagueMatchVM.TeamsRanking = new ObservableCollection<TournamentTeam>(leagueMatchVM.TeamsRanking.OrderBy(a => a.Rank));
                        // The first match with status Started marks where play stopped. If there
                        // is none, Round stays 1 and Session keeps its default.
                        Match seasonSessionMatch = tournamentMatches.Where(a => a.Status == MatchStatus.Started).FirstOrDefault();
                        if (seasonSessionMatch != null)
                        {
                            leagueMatchVM.Session = seasonSessionMatch.SessionNumber;
                            // RoundNumber is nullable, so a started match with no round number
                            // throws here.
                            leagueMatchVM.Round = seasonSessionMatch.RoundNumber.Value;
                        }

                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new LeagueMatch(leagueMatchVM));
                        break;
                    case (int)ETournamentType.PlayOff:
                        PlayOffMatchVM playOffMatchVM = new PlayOffMatchVM();
                        playOffMatchVM.Tournament = selectedTournament;
                        playOffMatchVM.Teams = new List<List<TournamentTeam>>();
                        playOffMatchVM.Round = 1;
                        playOffMatchVM.Teams.Add(new List<TournamentTeam>());
                        foreach (Team team in selectedTournament.Teams)
                        {

                            playOffMatchVM.Teams[0].Add(new TournamentTeam(team));
                        }
                        // The play-off path gets no dummy padding and its ranking is not
                        // re-sorted.
                        playOffMatchVM.TeamsRanking = new ObservableCollection<TournamentTeam>(playOffMatchVM.Teams[0].Where(a => a.IsDummyTeam == false));
                        playOffMatchVM.Matches = tournamentMatches;                       
                        // Unlike the league path, the resumed round is set before
                        // EvaluateSeasonResults is called, and Session is not restored.
                        Match playoffMatch = tournamentMatches.Where(a => a.Status == MatchStatus.Started).FirstOrDefault();
                        if (playoffMatch != null)
                        {                           
                            playOffMatchVM.Round = playoffMatch.RoundNumber.Value;
                        }
                        playOffMatchVM.EvaluateSeasonResults();
                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new PlayOffMatch(playOffMatchVM));
                        break;

                }
            }
        }
    }
}
