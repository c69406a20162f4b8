/*
 * Backs the tournament-creation screen by exposing teams, tournament types, team counts, rules, a
 * notification text and a chosen logo as change-notifying properties, and passes team inserts,
 * team deletes and tournament creation to the TournamentsDAL built in the constructor.
 * FillDataSource reloads Teams from that data layer and then recomputes NewTeamId, so the
 * suggested id always follows the freshly loaded list. Browsing for a logo loads the picked file
 * into a frozen bitmap and reveals it. The Home command sends the app's main navigator back to the
 * home view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using TournamentMaker.Models;

namespace TournamentMaker.ViewModels
{
    /// <summary>
    /// Contains logic behind CreateTournament View
    /// </summary>
    public class CreateTournamentVM : ViewModelBase
    {
        private ObservableCollection<Team> _teams;
        private ObservableCollection<TournamentsType> _tTypes;
        private ObservableCollection<int> _noOfTeams;
        private ObservableCollection<LeagueRule> _tournamentRules;
        private string _notification;
        /// <summary>
        /// One data-access instance, created in the constructor, serves every load, insert, delete
        /// and create call in this class.
        /// </summary>
        private TournamentsDAL BDAL;
        private int _newTeamId;
        private BitmapSource _logoImageSource;
        /// <summary>
        /// Holds Hidden from construction until BrowseForImage succeeds.
        /// </summary>
        private Visibility _isLogoImageVisible;

        public int NewTeamId
        {
            get { return _newTeamId; }
            set
            {
                // Like the other setters, this raises PropertyChanged only when the value really
                // changes, which avoids needless view refreshes.
                if (_newTeamId != value)
                {
                    _newTeamId = value;
                    RaisePropertyChanged("NewTeamId");
                }
            }
        }

        public string Notification
        {
            get { return _notification; }
            set
            {
                if (_notification != value)
                {
                    _notification = value;
                    base.RaisePropertyChanged("Notification");
                }
            }
        }

        public ObservableCollection<int> NoOfTeams
        {
            get { return _noOfTeams; }
            set
            {
                if (_noOfTeams != value)
                {
                    _noOfTeams = value;
                    base.RaisePropertyChanged("NoOfTeams");
                }
            }
        }

        public ObservableCollection<LeagueRule> TournamentsRules
        {
            get { return _tournamentRules; }
            set
            {
                if (_tournamentRules != value)
                {
                    _tournamentRules = value;
                    base.RaisePropertyChanged("TournamentsRules");
                }
            }
        }

        public ObservableCollection<Team> Teams
        {
            get { return _teams; }
            set
            {
                if (_teams != value)
                {
                    _teams = value;
                    RaisePropertyChanged("Teams");
                }
            }
        }

        public ObservableCollection<TournamentsType> TTypes
        {
            get { return _tTypes; }
            set
            {
                if (_tTypes != value)
                {
                    _tTypes = value;
                    RaisePropertyChanged("TTypes");
                }
            }
        }

        public BitmapSource LogoImageSource
        {
            get { return _logoImageSource; }
            set
            {
                if (_logoImageSource != value)
                {
                    _logoImageSource = value;
                    RaisePropertyChanged("LogoImageSource");
                }
            }
        }

        public Visibility IsLogoImageVisible
        {
            get { return _isLogoImageVisible; }
            set
            {
                if (_isLogoImageVisible != value)
                {
                    _isLogoImageVisible = value;
                    RaisePropertyChanged("IsLogoImageVisible");
                }
            }
        }
        #region Commands

        private RelayCommand _browseForImageCommand;

        public RelayCommand BrowseForImageCommand
        {
            get { return _browseForImageCommand; }
            // Command setters raise no notification, so a command replaced after the view has
            // bound to it would not reach the view.
            set { _browseForImageCommand = value; }
        }

        private RelayCommand _homeCommand;

        public RelayCommand HomeCommand
        {
            get { return _homeCommand; }
            set { _homeCommand = value; }
        }
        #endregion

        public CreateTournamentVM()
        {
            Teams = new ObservableCollection<Team>();
            TTypes = new ObservableCollection<TournamentsType>();
            BDAL = new TournamentsDAL();
            BrowseForImageCommand = new RelayCommand((param) => BrowseForImage());
            HomeCommand = new RelayCommand((param) => Home());
            IsLogoImageVisible = Visibility.Hidden;
        }

        private void Home()
        {
            // Relies on the running Application being App so that its Handler and MainNavigator
            // can be reached.
            var app = Application.Current as App;
            app.Handler.MainNavigator.Navigate(new Uri("Views/Home.xaml", UriKind.Relative));
        }

        private void BrowseForImage()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = ".jpg";
            dialog.Filter = "Images |*.jpg;*.jpeg;*.png;*.bmp";

            var result = dialog.ShowDialog();


            // ShowDialog returns a nullable bool, and only true means a file was chosen; on cancel
            // the current logo and its visibility stay as they were.
            if (result == true)
            {
                string fileName = dialog.FileName;
                BitmapSource imgSource = new BitmapImage(new Uri(fileName, UriKind.Absolute));
                // Freezing makes the bitmap read-only, so it can be shared with the UI even if it
                // was loaded off the UI thread.
                imgSource.Freeze();
                LogoImageSource = imgSource;
                IsLogoImageVisible = Visibility.Visible;
            }
        }

        public void FillDataSource()
        {
            // Replaces the whole collection instance, so bindings get a Teams change rather than
            // per-item updates; NewTeamId must be recomputed afterwards.
            Teams = BDAL.GetListOfTeams();
            UpdateNewId();
        }

        public bool InsertNewTeam(Team temp)
        {
            return BDAL.InsertNewTeam(temp);
        }

        public void UpdateNewId()
        {
            // Takes the highest existing Id plus one, or 1 when there are no teams: ids 3, 7 and 5
            // give 8, and an empty list gives 1.
            NewTeamId = Teams.OrderByDescending(x => x.Id).FirstOrDefault() == null ? 1 : Teams.OrderByDescending(x => x.Id).FirstOrDefault().Id + 1;
        }

        internal void DeleteSelectedTeams(List<Team> list)
        {
            BDAL.DeleteSelectedTeams(list);
        }

        internal int CreateTournament(Tournament tr)
        {
            // Passes the tournament to the data layer and returns its integer result unchanged.
            return BDAL.CreateTournament(tr);
        }
    }
}
