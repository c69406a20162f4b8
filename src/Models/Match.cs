/*
 * Represents one match between two tournament teams, with goals, status, session and round numbers
 * and a flag for posting the result. Goals, status, id, teams and the flag raise PropertyChanged
 * only when their value actually changes. SessionNumber and RoundNumber are plain fields whose
 * setters raise no event, so bound controls do not see later changes to them.
 */
namespace TournamentMaker.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    //------------------------------------------------------------------
    public class Match : INotifyPropertyChanged
    {
        #region Private members
        private Guid _id;
        private MatchTournamentTeam _team1;
        private MatchTournamentTeam _team2;
        private int _team1Goals;
        private int _team2Goals;
        private int _sessionNumber;
        private MatchStatus _status;
        private bool _postToFB;
        /// <summary>
        /// Null means no round; ExportHelper groups such matches as round 0, while RoundHelper
        /// treats null as a round of its own.
        /// </summary>
        private int? _roundNumber;
        #endregion

        #region Public properties
        public int SessionNumber
        {
            get { return _sessionNumber; }
            set { _sessionNumber = value; }
        }

        public int? RoundNumber
        {
            get { return _roundNumber; }
            set { _roundNumber = value; }
        }

        public int Team1Goals
        {
            get { return _team1Goals; }
            set
            {
                // An equal value raises nothing. A change raises PropertyChanged named Team1Goals,
                // the name that CallerMemberName supplies.
                if (_team1Goals != value)
                {
                    _team1Goals = value;
                    RaisePropertyChanged();
                }
            }
        }

        //----------------------------------------------------------
        public int Team2Goals
        {
            get { return _team2Goals; }
            set
            {
                if (_team2Goals != value)
                {
                    _team2Goals = value;
                    RaisePropertyChanged();
                }
            }
        }

        //----------------------------------------------------------
        public MatchStatus Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        //----------------------------------------------------------
        public Guid Id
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

        public MatchTournamentTeam Team1
        {
            get { return _team1; }
            set
            {
                // Comparison is by reference, since MatchTournamentTeam does not override
                // equality. Assigning a different object with the same content still raises the
                // event.
                if (_team1 != value)
                {
                    _team1 = value;
                    RaisePropertyChanged();
                }
            }
        }

        //----------------------------------------------------------
        public MatchTournamentTeam Team2
        {
            get { return _team2; }
            set
            {
                if (_team2 != value)
                {
                    _team2 = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to posts the result to facebook.
        /// </summary>
        /// <value>
        /// <c>true</c> if posts result to FB is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool PostToFB
        {
            get { return _postToFB; }
            set
            {
                if (_postToFB != value)
                {
                    _postToFB = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        //----------------------------------------------------------
        public void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            // No subscribers means a null event and no call.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
