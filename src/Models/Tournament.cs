/*
 * Holds one tournament's details as a bindable object: id, name, numeric type, team count,
 * creation date, teams, status, league rule and logo bytes. Each setter except the logo's compares
 * the new value with the stored one. It calls RaisePropertyChanged only on a real change, so
 * listeners see one event per actual edit. TournamentsDAL fills these objects when loading and
 * reads them when saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Models
{
    public class Tournament : INotifyPropertyChanged
    {
        int _id;
        string _name;
        bool _isSelected;
        int _type;
        int _noOfTeams;
        DateTime _CreationDate;
        List<Team> _teams;
        MatchStatus _tournamentStatus;
        LeagueRule _leagueRule;
        private byte[] _logo;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Equal values return early, so reselecting an already selected tournament
                // notifies nobody.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged();
                }
            }
        }


        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int NoOfTeams
        {
            get { return _noOfTeams; }
            set
            {
                if (_noOfTeams != value)
                {
                    _noOfTeams = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The comparison is by reference. Assigning a new list raises PropertyChanged, but adding
        /// or removing teams in the current list raises nothing.
        /// </summary>
        public List<Team> Teams
        {
            get { return _teams; }
            set
            {
                if (_teams != value)
                {
                    _teams = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs just in Kind counts as
        /// unchanged and raises no event.
        /// </summary>
        public DateTime CreationDate
        {
            get { return _CreationDate; }
            set
            {
                if (_CreationDate != value)
                {
                    _CreationDate = value;
                    RaisePropertyChanged();
                }
            }
        }

        public LeagueRule LeagueRule
        {
            get { return _leagueRule; }
            set
            {
                if (_leagueRule != value)
                {
                    _leagueRule = value;
                    RaisePropertyChanged();
                }
            }
        }

        public MatchStatus TournamentStatus
        {
            get
            {
                return _tournamentStatus;
            }
            set
            {
                if (_tournamentStatus != value)
                {
                    _tournamentStatus = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this one stores the bytes with no comparison and raises no
        /// change notification. The array is held as given.
        /// </summary>
        public byte[] LogoImage
        {
            get { return _logo; }
            set { _logo = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling property's name, so a setter's bare
        /// call reports, for example, "Name". With no subscribers the event is simply skipped.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }

   
}
