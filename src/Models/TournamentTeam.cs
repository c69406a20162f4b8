/*
 * Holds one team's standing within a tournament: rank, sub-rank, score, wins, points, goals and
 * match status, with change notification from ViewModelBase. It is built either empty or from a
 * Team, which copies only Id and Name and starts all counters at zero. GetMatches uses the second
 * form when rebuilding matches and marks placeholder sides with IsDummyTeam.
 */
using System.Runtime.CompilerServices;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Models
{
    public class TournamentTeam : ViewModelBase
    {
        private int _id;
        private string _name;
        private int _score;
        private int _rank;
        private int _subRank;
        private int _mWin;
        private int _points;
        private MatchStatus _matchStatus;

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

        /// <summary>
        /// Plain auto-property with no notification. GetMatches sets it true for sides whose team
        /// Id is Int32.MaxValue.
        /// </summary>
        public bool IsDummyTeam
        { get; set; }

        public MatchStatus MatchStatus
        {
            get
            {
                return _matchStatus;
            }
            set
            {
                if (_matchStatus != value)
                {
                    _matchStatus = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Points
        {
            get { return _points; }
            set
            {
                if (_points != value)
                {
                    _points = value;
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
        public int Score
        {
            get { return _score; }
            set
            {
                if (_score != value)
                {
                    _score = value;
                    RaisePropertyChanged();
                }
            }
        }
        public int Rank
        {
            get { return _rank; }
            set
            {
                if (_rank != value)
                {
                    _rank = value;
                    RaisePropertyChanged();
                }
            }
        }
        public int SubRank
        {
            get { return _subRank; }
            set
            {
                if (_subRank !=value)
                {
                    _subRank = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// The numeric fields start at 0, while this text starts as "0" through the initializer
        /// below.
        /// </summary>
        public string RankSummary
        {
            get { return _rankSummary; }
            set
            {
                if(_rankSummary !=value)
                {
                    _rankSummary = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _rankSummary = "0";
        public int MWin
        {
            get { return _mWin; }
            set
            {
                if (_mWin != value)
                {
                    _mWin = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Neither goal count raises PropertyChanged, and GoalsScoredMinusReceived is never
        /// notified either, so bound views see a new difference only when they read it again.
        /// </summary>
        public int GoalsScored { get; set; }
        public int GoalsReceived { get; set; }
        /// <summary>
        /// Computed on each read: 5 scored and 3 received gives 2, while 1 scored and 4 received
        /// gives -3.
        /// </summary>
        public int GoalsScoredMinusReceived
        {
            get
            {
                return GoalsScored - GoalsReceived;
            }
        }
         

        public TournamentTeam() 
        {
            Score = 0;
            Rank = 0;
            MWin = 0;
            Points = 0;
            IsDummyTeam = false;
        }

        /// <summary>
        /// Expects a non-null team and copies its Id and Name. The backing fields already hold 0,
        /// so the counter assignments raise no events.
        /// </summary>
        public TournamentTeam(Team team)
        {
            Id = team.Id;
            Name = team.Name;
            Score = 0;
            Rank = 0;
            MWin = 0;
            Points = 0;
            IsDummyTeam = false;
        }
    }

}
