/*
 * Holds a team's identity and running results within a tournament as bindable properties. Each
 * setter stores the new value and calls RaisePropertyChanged from ViewModelBase with the
 * property's name, but only when the value actually differs. The constructor taking a Team copies
 * its Id and Name and starts every counter at zero; the parameterless one sets up the counters
 * without an identity.
 */
using TournamentMaker.Models;

namespace TournamentMaker.ViewModels
{
    public class TournamentTeamVM : ViewModelBase
    {
        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                // Assigning the value already held is ignored, so bindings get no change event for
                // it.
                if(_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        private string _name;

        private MatchStatus _matchStatus;
        public MatchStatus MatchStatus
        {
            get { return _matchStatus; }
            set
            {
                if (_matchStatus != value)
                {
                    _matchStatus = value;
                    RaisePropertyChanged("MatchStatus");
                }
            }
        }

        private int _points;
        public int Points
        {
            get { return _points; }
            set
            {
                if (_points != value)
                {
                    _points = value;
                    RaisePropertyChanged("Points");
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares contents, so assigning an equal name from a different string
                // instance raises nothing.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        private int _score;
        /// <summary>
        /// The backing fields for HomeStatus and OppositeGoals are declared further down the class;
        /// C# lets members refer to fields in any order.
        /// </summary>
        public MatchStatus HomeStatus
        {
            get { return _homeStatus; }
            set
            {
                if (_homeStatus != value)
                {
                    _homeStatus = value;
                    RaisePropertyChanged("HomeStatus");
                }
            }
        }
        public int OppositeGoals
        {
            get { return _oppositeGoals; }
            set
            {
                if (_oppositeGoals != value)
                {
                    _oppositeGoals = value;
                    RaisePropertyChanged("OppositeGoals");
                }
            }
        }
        public int Score
        {
            get { return _score; }
            set
            {
                if (_score != value)
                {
                    _score = value;
                    RaisePropertyChanged("Score");
                }
            }
        }
        private int _rank;
        public int Rank
        {
            get { return _rank; }
            set
            {
                if (_rank != value)
                {
                    _rank = value;
                    RaisePropertyChanged("Rank");
                }
            }
        }

        private int _mWin;
        public int MWin
        {
            get { return _mWin; }
            set
            {
                if (_mWin != value)
                {
                    _mWin = value;
                    RaisePropertyChanged("MWin");
                }
            }
        }
        /// <summary>
        /// These two fields back OppositeGoals and HomeStatus above.
        /// </summary>
        private int _oppositeGoals;
        private MatchStatus _homeStatus;

        /// <summary>
        /// The fields already start at 0, so these assignments meet the equal-value check and raise
        /// no PropertyChanged events. MatchStatus, HomeStatus and OppositeGoals keep their default
        /// values.
        /// </summary>
        public TournamentTeamVM()
        {
            Score = 0;
            Rank = 0;
            MWin = 0;
            Points = 0;
        }
        /// <summary>
        /// team must not be null. Its Id and Name are copied once, so later changes to the Team
        /// object do not show here.
        /// </summary>
        public TournamentTeamVM(Team team)
        {
            Id = team.Id;
            Name = team.Name;
            Score = 0;
            Rank = 0;
            MWin = 0;
            Points = 0;
            OppositeGoals = 0;
        }
    }
}
