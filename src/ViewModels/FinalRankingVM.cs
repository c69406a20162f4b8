/*
 * Holds a finished tournament with its teams and matches for the final ranking screen and exports
 * them through ExportHelper. Export uses the tournament's type to choose the export: a league
 * export receives the visible team list, and a play-off export receives the matches. Tournament
 * must be set before Export runs, and Teams must be set before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TournamentMaker.Helpers;
using TournamentMaker.Models;

namespace TournamentMaker.ViewModels
{
    public class FinalRankingVM : ViewModelBase
    {
        private IList<TournamentTeam> _teams;
        private string _notification;
        private Tournament _tournament;
        private IList<Match> _matches;

        public Tournament Tournament
        {
            get { return _tournament; }
            set
            {
                if (_tournament != value)
                {
                    _tournament = value;
                    RaisePropertyChanged("Tournament");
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

        public IList<TournamentTeam> Teams
        {
            // Leaves out dummy teams and returns a new list on each read, so changes made to the
            // returned list never reach the stored teams.
            get { return _teams.Where(a => !(a.IsDummyTeam)).ToList(); }
            set
            {
                // Compares against the stored, unfiltered list, not against the filtered view the
                // getter returns.
                if (_teams != value)
                {
                    _teams = value;
                    RaisePropertyChanged("Teams");
                }
            }
        }

        public IList<Match> Matches
        {
            get { return _matches; }
            set
            {
                if (_matches != value)
                {
                    _matches = value;
                    RaisePropertyChanged("Matches");
                }
            }
        }

        private RelayCommand _exportCommand;

        public RelayCommand ExportCommand
        {
            get { return _exportCommand; }
            set { _exportCommand = value; }
        }

        public FinalRankingVM()
        {
            ExportCommand = new RelayCommand((param => Export()));
        }

        private void Export()
        {
            // Type is stored as an int and compared with the ETournamentType values cast to int;
            // any other value makes Export do nothing.
            switch (Tournament.Type)
            {
                case (int)ETournamentType.League:
                    ExportHelper.ExportLeague(Tournament.Name, Tournament.LogoImage, Teams);
                    break;
                case (int)ETournamentType.PlayOff:
                    ExportHelper.ExportPlayOff(Tournament.Name, Tournament.LogoImage, Matches);
                    break;
                default:
                    break;
            }
        }
    }
}
