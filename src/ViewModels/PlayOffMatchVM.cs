/*
 * Runs the knockout stage of a tournament on one shared match list that is changed in place. Goal
 * commands edit the scores of started matches. Saving rebuilds points and ranks for every team
 * from all started and completed non-dummy matches, stores the matches and re-sorts the ranking.
 * Advancing a round saves, completes the current round and pairs the winners into new started
 * matches; after the two-match round it first pairs the losers for a third-place match, then the
 * winners for the final. Once two single-match rounds exist and no score is level, the final
 * ranking view opens; results can also be posted, tweeted or exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Windows;
using System.Collections.ObjectModel;
using TournamentMaker.Models;
using TournamentMaker.Controllers;
using TournamentMaker.Views;
using TournamentMaker.Helpers;

namespace TournamentMaker.ViewModels
{
    /// <summary>
    /// Round is the number of the round in play; after NextRound, earlier rounds stay in Matches
    /// marked Completed, and the round-count rules below inspect them.
    /// </summary>
    public class PlayOffMatchVM : ViewModelBase
    {
        private int _round;
        private string _notification;
        private ObservableCollection<TournamentTeam> _teamsRanking;
        private List<List<TournamentTeam>> _Teams;
        private IList<Match> _matches;
        private Tournament _tournament;
        private bool _thirdPlaceMode = false;


        public string Notification
        {
            get { return _notification; }
            set
            {
                if (_notification != value)
                {
                    _notification = value;
                    RaisePropertyChanged("Notification");
                }
            }
        }
        /// <summary>
        /// The setter raises no change notification; NextRound adds to this list in place and
        /// announces the computed properties that depend on it.
        /// </summary>
        public IList<Match> Matches
        {
            get { return _matches; }
            set
            {
                _matches = value;
            }
        }

        /// <summary>
        /// Rebuilt as a new list on each get: started matches where neither side is a dummy team.
        /// It has no setter, so code that changes statuses must raise its change by name, as
        /// NextRound does.
        /// </summary>
        public IList<Match> StartedMatches
        {
            get
            {
              return  Matches
                .Where(a => a.Status == MatchStatus.Started
                        && !a.Team1.Team.IsDummyTeam
                        && !a.Team2.Team.IsDummyTeam)
                .ToList();
            }
        }
        public List<List<TournamentTeam>> Teams
        {
            get { return _Teams; }
            set
            {
                if (_Teams != value)
                {
                    _Teams = value;
                    RaisePropertyChanged("Teams");
                }
            }
        }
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
        public int Round
        {
            get { return _round; }
            set { if (_round != value) { _round = value; RaisePropertyChanged("Round"); } }
        }

        /// <summary>
        /// Computed from Round and the match list only when read, so NextRound raises its change
        /// after incrementing Round.
        /// </summary>
        public string SessionRoundHeader
        {
            get
            {
                return RoundHelper.RoundNameForPlayOff(Round, this.Matches);
            }
        }

        public ObservableCollection<TournamentTeam> TeamsRanking
        {
            get { return _teamsRanking; }
            set
            {
                if (_teamsRanking != value)
                {
                    _teamsRanking = value;
                    this.RaisePropertyChanged("TeamsRanking");
                }
            }
        }

        public RelayCommand AddGoalCommand { get; set; }
        public RelayCommand RemoveGoalCommand { get; set; }
        public RelayCommand SaveRoundCommand { get; set; }
        public RelayCommand NextRoundCommand { get; set; }
        public RelayCommand FinalRankingCommand { get; set; }
        public RelayCommand PostToFBCommand { get; set; }
        public RelayCommand ExportCommand { get; set; }
        public RelayCommand HomeCommand { get; set; }
        public RelayCommand TweetCommand { get; set; }

        /// <summary>
        /// Each command forwards to a private method; NextRound, FinalRanking, PostToFB and Tweet
        /// also get a predicate that gates the action.
        /// </summary>
        public PlayOffMatchVM()
        {
            this.AddGoalCommand = new RelayCommand((object param) => this.AddGoal(param));
            this.RemoveGoalCommand = new RelayCommand((object param) => this.RemoveGoal(param));
            this.SaveRoundCommand = new RelayCommand((object param) => this.SaveRound());
            this.NextRoundCommand = new RelayCommand((object param) => this.NextRound(),a => this.NextRoundCanExecute());
            this.FinalRankingCommand = new RelayCommand((object param) => this.FinalRanking(),a => this.FinalRankingCanExecute());
            this.PostToFBCommand = new RelayCommand((object param) => this.PostToFB(),a => this.PostToFBCanExecute());
            this.ExportCommand = new RelayCommand((object param) => this.Export());
            this.HomeCommand = new RelayCommand((object param) => this.Home());
            this.TweetCommand = new RelayCommand((object param) => this.Tweet(), a => this.TweetCanExecute());
        }

        /// <summary>
        /// Needs at least one started non-dummy match flagged PostToFB; that same flag picks the
        /// matches for both tweets and Facebook posts.
        /// </summary>
        private bool TweetCanExecute()
        {
            return StartedMatches.Any(a => a.PostToFB);
        }

        private void Tweet()
        {
            StringBuilder postSB = new StringBuilder();
            // Same text as the Facebook post except for the '#' before the tournament name; each
            // flagged match adds a line such as "A 2 - 1 B".
            postSB.AppendLine("Tournament: #" + this.Tournament.Name);
            postSB.AppendLine(this.SessionRoundHeader);

            string matchFormat = "{0} {1} - {2} {3}";
            foreach (Match match in StartedMatches
                                    .Where(a => a.PostToFB))
            {
                postSB.AppendLine(string.Format(matchFormat, match.Team1.Team.Name,
                            match.Team1Goals,
                            match.Team2Goals,
                            match.Team2.Team.Name));
            }

            TwitterController controller = new TwitterController();
            controller.Tweet(postSB.ToString());
        }
        
        private void Home()
        {
            (App.Current as App).Handler.MainNavigator.Navigate(new  Uri("Views/Home.xaml", UriKind.Relative));
        }

        private void Export()
        {
            ExportHelper.ExportPlayOff(this.Tournament.Name,this.Tournament.LogoImage, this.Matches);
        }
        private bool PostToFBCanExecute()
        {
            return StartedMatches.Any(a => a.PostToFB);
        }

        private void PostToFB()
        {
            StringBuilder postSB = new StringBuilder();
            postSB.AppendLine("Tournament: " + this.Tournament.Name);
            postSB.AppendLine(this.SessionRoundHeader);

            string matchFormat = "{0} {1} - {2} {3}";
            foreach (Match match in StartedMatches
                                    .Where(a => a.PostToFB))
            {
                postSB.AppendLine(string.Format(matchFormat, match.Team1.Team.Name,
                            match.Team1Goals,
                            match.Team2Goals,
                            match.Team2.Team.Name));
            }


            FacebookController controller = new FacebookController();
            // If not authenticated, the FBLogin dialog is shown and authentication is checked once
            // more after it returns; the post is sent only if that second check passes.
            bool isCheckAuth=controller.CheckAuthentication();
            if(isCheckAuth==false)
            {
                FBLogin login = new FBLogin();
                login.ShowDialog();
                isCheckAuth=controller.CheckAuthentication();
            }
            if (isCheckAuth)
            {
                controller.Post(postSB.ToString());
            }

        }

        private bool FinalRankingCanExecute()
        {
            // Exactly two rounds must hold a single match, which NextRound creates as the
            // third-place match and then the final, and no started non-dummy match may be level.
            // Rounds of 4, 2, 1 and 1 matches pass; rounds of 4, 2 and 1 do not.
            return Matches
                .GroupBy(a => a.RoundNumber).Where(a => a.Count() == 1).Count() == 2
                    && StartedMatches
                            .All(a => a.Team1Goals != a.Team2Goals);
        }
        private void FinalRanking()
        {
            //if there are started matches save them
            if (Matches.Any(a => a.Status == MatchStatus.Started)) SaveRound();

            //complete all started matches
            foreach (Match match in Matches)
            {
                // Only Started matches change; Completed or any other status is left as it is.
                switch (match.Status)
                {
                    case MatchStatus.Started:
                        match.Status = MatchStatus.Completed;
                        break;
                    default:
                        break;
                }
            }
            
            //complete the tournament
            this.Tournament.TournamentStatus = MatchStatus.Completed;

            (App.Current as App).Handler.MainNavigator.Navigate(new Views.FinalRanking(this.TeamsRanking, this.Tournament, this.Matches));
        }

        private bool NextRoundCanExecute()
        {
            // Counts distinct rounds with exactly two matches; in a bracket built by NextRound,
            // that is the semifinal round.
            var twoMatchRoundCount = Matches
                .GroupBy(a => a.RoundNumber).Where(a => a.Count() == 2).Select(a => a.Key).Count();

            var oneMatchRoundCount = Matches
                .GroupBy(a => a.RoundNumber).Where(a => a.Count() == 1).Select(a => a.Key).Count();

            bool isThirdPlaceRound = false;
            // A two-match round plus exactly one single-match round means the third-place match
            // was just created. Only one match is started then, so this flag is what allows the
            // final to be generated. Once the final exists, the single-match count is two and the
            // flag is false.
            if (twoMatchRoundCount != 0 && oneMatchRoundCount == 1)
            {
                isThirdPlaceRound = true;
            }

            // Otherwise more than one started match is required, dummy ones included, so the final
            // alone cannot advance. In every case no started non-dummy match may be tied, because
            // NextRound picks sides by comparing goals.
            return (Matches.Where(a => a.Status == MatchStatus.Started).Count() > 1 || isThirdPlaceRound)
                    && StartedMatches
                            .All(a => a.Team1Goals != a.Team2Goals);
        }
        private void NextRound()
        {
            _thirdPlaceMode = false;
            //if there are started matches save them
            if (Matches.Any(a => a.Status == MatchStatus.Started)) SaveRound();

            //complete current round matches
            foreach (Match match in Matches
                                    .Where(a => a.RoundNumber == Round))
            {
                match.Status = MatchStatus.Completed;
            }
             
            // RoundNumber is nullable here. FirstOrDefault yields null when no two-match round
            // exists, and GetValueOrDefault turns that into 0 below.
            var semifinalRoundNumber = Matches
                .GroupBy(a => a.RoundNumber).Where(a => a.Count() == 2).Select(a => a.Key).FirstOrDefault();
            var oneMatchRoundCount = Matches.GroupBy(a => a.RoundNumber).Where(a => a.Count() == 1).Select(a => a.Key).Count();

            List<TournamentTeam> nextRoundTeams = new List<TournamentTeam>();
            // Before any two-match round exists, the winners of the current round advance in match
            // order. A tie counts for Team2: at 0-0, Team2 goes through.
            if (semifinalRoundNumber.GetValueOrDefault() == 0)
            {
                var currentRoundMatches = this.Matches
                                              .Where(a => a.RoundNumber == this.Round);
                foreach (Match match in currentRoundMatches)
                {
                    TournamentTeam selectedTeam = match.Team1Goals > match.Team2Goals ? match.Team1.Team : match.Team2.Team;
                    nextRoundTeams.Add(selectedTeam);
                }
            }
            else
            {
                switch (oneMatchRoundCount)
                {
                    // With no single-match round yet, the losers of the two-match round form the
                    // third-place match. For semifinals of 3-1 and 0-2, the Team2 side of the
                    // first and the Team1 side of the second are taken.
                    case 0:
                        //its the third place / small final
                        var semifinalMatchesForThirdPlace = this.Matches
                                .Where(a => a.RoundNumber == semifinalRoundNumber.Value);
                        foreach (Match match in semifinalMatchesForThirdPlace)
                        {
                            TournamentTeam selectedTeam = match.Team1Goals > match.Team2Goals ? match.Team2.Team : match.Team1.Team;
                            nextRoundTeams.Add(selectedTeam);
                        }
                        _thirdPlaceMode = true;
                        break;
                    // The third-place match now exists, so the finalists come from the two-match
                    // round, not from the current round.
                    case 1:
                        var semifinalMatchesForFinal = this.Matches
                            .Where(a => a.RoundNumber == semifinalRoundNumber.Value);
                        foreach (Match match in semifinalMatchesForFinal)
                        {
                            TournamentTeam selectedTeam = match.Team1Goals > match.Team2Goals ? match.Team1.Team : match.Team2.Team;
                            nextRoundTeams.Add(selectedTeam);
                        }
                        break;
                    // With two or more single-match rounds no teams are chosen; Round is still
                    // incremented, but no match is added.
                    default:
                        break;
                }
                
            }
            
            //add next round matches
            this.Round = this.Round +1;

            // Teams are paired in order: 0 with 1, 2 with 3. The count must be even; an odd count
            // makes secondTeamIndex run past the end and throw.
            for (int teamIndex = 0; teamIndex < nextRoundTeams.Count; teamIndex += 2)
            {
                int secondTeamIndex = teamIndex + 1;
                Match match = new Match { Id = Guid.NewGuid() };
                match.RoundNumber = this.Round;
                match.Team1Goals = 0;
                match.Team2Goals = 0;
                match.Status = MatchStatus.Started;
                match.Team1 = new MatchTournamentTeam { MatchId = match.Id, Team = nextRoundTeams[teamIndex] };
                // The team's own MatchStatus is set to Started as well as the match's.
                match.Team1.Team.MatchStatus = MatchStatus.Started;
                match.Team2 = new MatchTournamentTeam { MatchId = match.Id, Team = nextRoundTeams[secondTeamIndex] };
                match.Team2.Team.MatchStatus = MatchStatus.Started;
                this.Matches.Add(match);
            }

            // Both properties are computed and have no setters, so their change is announced here
            // after Round and Matches have changed.
            RaisePropertyChanged("StartedMatches"); 
            RaisePropertyChanged("SessionRoundHeader");
        }


        private void SaveRound()
        {
            // Points and ranks are rebuilt from the current scores before the matches are written.
            this.EvaluateSeasonResults();

            //save in DB
            TournamentsDAL dal = new TournamentsDAL();
            dal.SaveMatches(this.Tournament.Id, this.Matches);

            this.RaisePropertyChanged("TeamsRanking"); //UI recalculation

            //refresh ranking UI
            var tempTeams = this.TeamsRanking;
            this.TeamsRanking = null;
            // Sorted by Rank, so rank 1 comes first in the grid.
            this.TeamsRanking = new ObservableCollection<TournamentTeam>(tempTeams.OrderBy(a => a.Rank));
        }
        private void AddGoal(object teamParam)
        {
            // The parameter must be a MatchTournamentTeam; anything else leaves team null, and the
            // next line throws.
            MatchTournamentTeam team = teamParam as MatchTournamentTeam;
            this.ChangeGoalsForTeam(team.MatchId, team.Team.Id, 1);

        }
        private void RemoveGoal(object teamParam)
        {
            MatchTournamentTeam team = teamParam as MatchTournamentTeam;
            this.ChangeGoalsForTeam(team.MatchId, team.Team.Id, -1);
        }

        private void ChangeGoalsForTeam(Guid matchId, int teamId,int goals)
        {
            // Single throws if no match has this id with this team on either side; if the team is
            // on both sides, the Team1 branch wins.
            var match=this.Matches.Single(a=>a.Id==matchId && (a.Team1.Team.Id == teamId || a.Team2.Team.Id == teamId));

            if (match.Team1.Team.Id == teamId)
            {
                // Scores never drop below zero: at 0 goals, removing one gives -1, so the score
                // stays 0.
                if(match.Team1Goals + goals >= 0)
                    match.Team1Goals = match.Team1Goals + goals;
            }
            else
            {
                if (match.Team2Goals + goals >= 0)
                    match.Team2Goals = match.Team2Goals + goals;
            }
        }

        public void EvaluateSeasonResults()
        {

            // Every team's tallies are zeroed first, so each call recomputes from scratch; calling
            // it twice gives the same numbers.
            foreach (var team in this.TeamsRanking)
            {
                team.Rank = 0;
                team.SubRank = 0;
                team.RankSummary = "0";
                team.Points = 0;
                team.GoalsReceived = 0;
                team.GoalsScored = 0;
            }

            // Started and completed matches both count; dummy-team matches never do. A win gives 3
            // points, a draw 1 each and a loss 0. At 2-1, Team1 gets 3 points, 2 scored and 1
            // received; Team2 gets 0, 1 scored and 2 received.
            foreach (var match in Matches
                                    .Where(a => !a.Team1.Team.IsDummyTeam
                                        && !a.Team2.Team.IsDummyTeam
                                        && (
                                                a.Status == MatchStatus.Started 
                                                || a.Status == MatchStatus.Completed
                                            )
                                        )
                                        )
            {
                if (match.Team1Goals == match.Team2Goals)
                {
                    this.UpdateTeamScore(match.Team1.Team.Id, 1, match.Team1Goals, match.Team2Goals);
                    this.UpdateTeamScore(match.Team2.Team.Id, 1, match.Team2Goals, match.Team1Goals);
                }
                else
                {
                    if (match.Team1Goals > match.Team2Goals)
                    {
                        this.UpdateTeamScore(match.Team1.Team.Id, 3, match.Team1Goals, match.Team2Goals);
                        this.UpdateTeamScore(match.Team2.Team.Id, 0, match.Team2Goals, match.Team1Goals);
                    }
                    else
                    {
                        this.UpdateTeamScore(match.Team2.Team.Id, 3, match.Team2Goals, match.Team1Goals);
                        this.UpdateTeamScore(match.Team1.Team.Id, 0, match.Team1Goals, match.Team2Goals);
                    }
                }
            }

            this.EvaluateRanks();
        }

        private void EvaluateRanks()
        {
            // OrderByDescending is stable, so teams level on points keep their TeamsRanking order
            // and still get distinct consecutive ranks: points 6, 3 and 3 give ranks 1, 2 and 3.
            // SubRank is always 0, and RankSummary is just the rank.
            IList<TournamentTeam> rankedTeams = this.TeamsRanking.OrderByDescending(a => a.Points).ToList();
            var count = rankedTeams.Count();

            for (int i = 0; i < count; i++)
            {
                TournamentTeam rankedTeam = rankedTeams[i];
                var rank = i + 1;
                var subRank = 0;
                var rankSummary = rank.ToString();

                rankedTeam.Rank = rank;
                rankedTeam.SubRank = subRank;
                rankedTeam.RankSummary = rankSummary;
            }
        }

        private void UpdateTeamScore(int teamId, int points, int scoredGoals, int receivedGoals)
        {
            // Each match team must appear exactly once by Id in TeamsRanking; a missing or
            // duplicated team makes Single throw.
            var team = this.TeamsRanking.Single(a => a.Id == teamId);
            team.Points += points;
            team.GoalsScored += scoredGoals;
            team.GoalsReceived += receivedGoals;
        }
    }
}
