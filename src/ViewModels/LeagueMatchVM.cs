/*
 * Runs a league tournament screen: it holds the match list and the team standings, lets the user
 * change goals on matches in play, and moves the league forward round by round. Commands drive
 * everything. Goal buttons change Match objects in place. SaveRound rebuilds the standings from
 * scratch through EvaluateSeasonResults, which resets totals, adds up points and calls
 * EvaluateRanks, and then stores the matches. NextRound and FinalRanking save first whenever a
 * match is in play, then move match statuses forward. Matches, TeamsRanking and Tournament must be
 * assigned before any command or CanExecute check runs, since they are read without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using TournamentMaker.Controllers;
using TournamentMaker.Helpers;
using TournamentMaker.Models;
using TournamentMaker.Views;

namespace TournamentMaker.ViewModels
{
    public class LeagueMatchVM : ViewModelBase
    {
        private IList<Match> _matches;
        public ObservableCollection<TournamentTeam> TeamsRanking
        {
            get
            {
                return _teamsRanking;
            }

            set
            {
                if (_teamsRanking != value)
                {
                    _teamsRanking = value;
                    RaisePropertyChanged("TeamsRanking");
                }
            }
        }

        /// <summary>
        /// The setter raises no change notification, so views bound to StartedMatches only refresh
        /// when NextRound raises it explicitly.
        /// </summary>
        public IList<Match> Matches
        {
            get { return _matches; }
            set {
                _matches = value;
            }
        }

        /// <summary>
        /// Rebuilt on every read: matches currently in play, leaving out any pairing that involves
        /// a dummy team.
        /// </summary>
        public IList<Match> StartedMatches
        {
            get
            {
                return Matches.Where(a => a.Status == MatchStatus.Started && !a.Team1.Team.IsDummyTeam && !a.Team2.Team.IsDummyTeam).ToList();
            }
        }

        /// <summary>
        /// Chooses the second sort key in EvaluateRanks: Scored puts goals scored before goal
        /// difference, and any other value reverses those two keys.
        /// </summary>
        public RankSelectionEnum SelectedRule
        {
            get
            {
                return _selectedRule;
            }

            set
            {
                if (_selectedRule != value)
                {
                    _selectedRule = value;
                    RaisePropertyChanged("SelectedRule");
                }
            }
        }

        /// <summary>
        /// Only the first group, Teams[0], is passed on when navigating to the final ranking page.
        /// </summary>
        public List<List<TournamentTeam>> Teams
        {
            get
            {
                return _Teams;
            }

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
            get
            {
                return _tournament;
            }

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
            get
            {
                return _round;
            }

            set
            {
                if (_round != value)
                {
                    _round = value;
                    RaisePropertyChanged("Round");
                }
            }
        }

        public int Session
        {
            get
            {
                return _session;
            }

            set
            {
                if (_session != value)
                {
                    _session = value;
                    RaisePropertyChanged("Session");
                }
            }
        }

        public int BaseRound
        {
            get
            {
                return _baseRound;
            }

            set
            {
                if (_baseRound != value)
                {
                    _baseRound = value;
                    RaisePropertyChanged("BaseRound");
                }
            }
        }

        /// <summary>
        /// Also used as the second line of the Facebook post and the tweet text.
        /// </summary>
        public string SessionRoundHeader
        {
            get
            {
                return "Session :" + Session.ToString() + " Round : " + Round.ToString();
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
        private int _round;
        private int _session;
        private int _baseRound;
        private RankSelectionEnum _selectedRule;

        public RelayCommand TweetCommand { get; set; }
        

        private ObservableCollection<TournamentTeam> _teamsRanking;
        private List<List<TournamentTeam>> _Teams;
        private Tournament _tournament;

        /// <summary>
        /// The CanExecute delegates query Matches, so Matches has to be set before the command
        /// manager first evaluates them.
        /// </summary>
        public LeagueMatchVM()
        {
            AddGoalCommand = new RelayCommand((param) => this.AddGoal(param));
            RemoveGoalCommand = new RelayCommand((param) => this.RemoveGoal(param));
            SaveRoundCommand = new RelayCommand((param) => SaveRound());
            NextRoundCommand = new RelayCommand((param) => NextRound(), (a) => NextRoundCanExecute());
            FinalRankingCommand = new RelayCommand((param) => FinalRanking(), (a) => FinalRankingCanExecute());
            PostToFBCommand = new RelayCommand((param) => PostToFB(), (a) => PostToFBCanExecute());
            ExportCommand = new RelayCommand((param) => Export());
            HomeCommand = new RelayCommand((param) => Home());
            TweetCommand= new RelayCommand((param) => Tweet(), (a) => TweetCanExecute());
        }

        /// <summary>
        /// Enabled only when at least one non-dummy match in play is flagged PostToFB.
        /// TweetCanExecute uses the same test.
        /// </summary>
        private bool PostToFBCanExecute()
        {
            return StartedMatches.Any(a => a.PostToFB);
        }

        private bool TweetCanExecute()
        {
            return StartedMatches.Any(a => a.PostToFB);
        }

        /// <summary>
        /// Builds one header line with the tournament name prefixed by '#', the session/round line,
        /// and one line per flagged match, for example "Lions 2 - 1 Tigers". The text is then
        /// handed to TwitterController.
        /// </summary>
        private void Tweet()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Tournament: #" + Tournament.Name);
            builder.AppendLine(SessionRoundHeader);
            string pattern = "{0} {1} - {2} {3}";
            foreach (var match in StartedMatches.Where(a => a.PostToFB))
            {
                builder.AppendLine(string.Format(pattern, match.Team1.Team.Name, match.Team1Goals, match.Team2Goals, match.Team2.Team.Name));
            }
            TwitterController controller = new TwitterController();
            controller.Tweet(builder.ToString());
        }

        private void Home()
        {
            (Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/Home.xaml", UriKind.Relative));
        }

        private void Export()
        {
            //Export results
            ExportHelper.ExportLeague(Tournament.Name, Tournament.LogoImage,TeamsRanking);
        }

        /// <summary>
        /// Builds the same lines as Tweet, without the '#'. If the first authentication check
        /// fails, a modal login dialog is shown and the check runs once more. Nothing is posted,
        /// and no message is shown, if that second check also fails.
        /// </summary>
        private void PostToFB()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Tournament: " + Tournament.Name);
            builder.AppendLine(SessionRoundHeader);
            string pattern = "{0} {1} - {2} {3}";
            foreach (var match in StartedMatches.Where(a => a.PostToFB))
            {
                builder.AppendLine(string.Format(pattern, match.Team1.Team.Name, match.Team1Goals, match.Team2Goals,match.Team2.Team.Name));
            }
            FacebookController controller = new FacebookController();
            var result = controller.CheckAuthentication();
            if (!result)
            {
                FBLogin login = new FBLogin();
                login.ShowDialog();
                result = controller.CheckAuthentication();
            }
            if (result)
            {
                controller.Post(builder.ToString());
            }
        }

        /// <summary>
        /// Final ranking is allowed only after no match is left in the Initiated state, meaning
        /// every match has been started at some point.
        /// </summary>
        private bool FinalRankingCanExecute()
        {
            return !Matches.Any(a => a.Status == MatchStatus.Initiated);
        }

        /// <summary>
        /// Saves first, so scores of matches still in play count toward the standings. Those
        /// matches are then marked Completed in memory after they have been stored, and the
        /// tournament is flagged Completed before navigating.
        /// </summary>
        private void FinalRanking()
        {
            if(Matches.Any(a => a.Status == MatchStatus.Started))
                SaveRound();
            foreach (var match in Matches)
            {
                switch (match.Status)
                {
                    case MatchStatus.Started:
                        match.Status = MatchStatus.Completed;
                        break;
                }
            }
            this.Tournament.TournamentStatus = MatchStatus.Completed;
            (Application.Current as App).Handler.MainNavigator.Navigate(new FinalRanking(Teams[0],this.Tournament, this.Matches));
        }

        /// <summary>
        /// Another round exists as long as any match is still Initiated.
        /// </summary>
        private bool NextRoundCanExecute()
        {
            return Matches.Any(a => a.Status == MatchStatus.Initiated);
        }

        /// <summary>
        /// Unsaved scores are stored before statuses change, so the standings include the round
        /// that is closing.
        /// </summary>
        private void NextRound()
        {
            if(Matches.Any(a => a.Status == MatchStatus.Started))
                SaveRound();
            // The query is deferred, so the First call below runs it again and sees the statuses
            // updated by the loop.
            IEnumerable<Match> roundMatches = Matches.Where(a => a.RoundNumber >= Round && a.RoundNumber <= Round + 1);
            // Covers the current round and the next one. With Round 3, round-3 matches in play
            // become Completed and round-4 Initiated matches become Started; an Initiated match
            // still in round 3 would be started too.
            foreach (var match in roundMatches)
            {
                switch (match.Status)
                {
                    case MatchStatus.Started:
                        match.Status = MatchStatus.Completed;
                        break;
                    case MatchStatus.Initiated:
                        match.Status = MatchStatus.Started;
                        break;
                }
            }

            // Takes the first started match in list order to set Round and Session. It throws if
            // none was started, and RoundNumber.Value throws if that match has no round number.
            var startedMatch = roundMatches.First(a => a.Status == MatchStatus.Started);
            Round = startedMatch.RoundNumber.Value;
            Session = startedMatch.SessionNumber;
            // StartedMatches and SessionRoundHeader are computed properties, so bindings must be
            // told about them by hand.
            RaisePropertyChanged("StartedMatches");
            RaisePropertyChanged("SessionRoundHeader");
        }

        /// <summary>
        /// Rebuilds the standings from all counted matches, stores every match under the tournament
        /// id, and then republishes the ranking sorted by Rank.
        /// </summary>
        private void SaveRound()
        {
            EvaluateSeasonResults();
            TournamentsDAL dal = new TournamentsDAL();
            dal.SaveMatches(Tournament.Id, Matches);
            RaisePropertyChanged("TeamsRanking");
            var currentTeams = TeamsRanking;
            // Setting null first makes bound controls let go of the old list before the sorted
            // copy arrives. OrderBy is stable, so teams sharing a rank keep their relative order.
            TeamsRanking = null;
            TeamsRanking = new ObservableCollection<TournamentTeam>(currentTeams.OrderBy(a => a.Rank));
        }

        private void AddGoal(object teamParam)
        {
            // The command parameter is expected to be a MatchTournamentTeam. Any other type
            // becomes null through 'as', and the next line then throws.
            MatchTournamentTeam team = teamParam as MatchTournamentTeam;
            ChangeGoalsForTeam(team.MatchId, team.Team.Id, 1);
        }

        private void RemoveGoal(object teamParam)
        {
            MatchTournamentTeam team = teamParam as MatchTournamentTeam;
            ChangeGoalsForTeam(team.MatchId, team.Team.Id, -1);
        }

        private void ChangeGoalsForTeam(Guid matchId, int teamId, int goals)
        {
            // Single throws unless exactly one match has this id and includes this team.
            Match match = Matches.Single(a => a.Id == matchId && (a.Team1.Team.Id == teamId || a.Team2.Team.Id == teamId));
            if (match.Team1.Team.Id == teamId)
            {
                // Goals never drop below zero: with Team1Goals at 0 and goals at -1, the sum is -1
                // and the value stays unchanged.
                if (match.Team1Goals + goals >= 0)
                    match.Team1Goals = match.Team1Goals + goals;
            }
            else
            {
                if (match.Team2Goals + goals >= 0)
                    match.Team2Goals = match.Team2Goals + goals;
            }
        }


        /// <summary>
        /// Every team's totals are cleared and then summed again from the matches, so repeated
        /// calls never count a result twice.
        /// </summary>
        public void EvaluateSeasonResults()
        {
            // A match counts only if neither side is a dummy team and it is in play or finished;
            // Initiated matches are ignored.
            Func<Match, bool> isCountedMatch = a => !a.Team1.Team.IsDummyTeam && !a.Team2.Team.IsDummyTeam && (a.Status == MatchStatus.Started || a.Status == MatchStatus.Completed);
            foreach (var team in TeamsRanking)
            {
                team.Rank = 0;
                team.SubRank = 0;
                team.RankSummary = "0";
                team.Points = 0;
                team.GoalsReceived = 0;
                team.GoalsScored = 0;
            }
            foreach (Match match in Matches.Where(isCountedMatch))
            {
                // A draw gives each side 1 point, a win 3 and a loss 0. For example, 2-1 gives
                // Team1 3 points with 2 scored and 1 received, and Team2 0 points with 1 scored
                // and 2 received.
                if (match.Team1Goals == match.Team2Goals)
                {
                    UpdateTeamScore(match.Team1.Team.Id, 1, match.Team1Goals,match.Team2Goals);
                    UpdateTeamScore(match.Team2.Team.Id, 1,match.Team2Goals, match.Team1Goals);
                }
                else
                {
                    if (match.Team1Goals > match.Team2Goals)
                    {
                        UpdateTeamScore(match.Team1.Team.Id, 3,match.Team1Goals, match.Team2Goals);
                        UpdateTeamScore(match.Team2.Team.Id, 0, match.Team2Goals, match.Team1Goals);
                    }
                    else
                    {
                        UpdateTeamScore(match.Team2.Team.Id, 3, match.Team2Goals, match.Team1Goals);
                        UpdateTeamScore(match.Team1.Team.Id, 0, match.Team1Goals, match.Team2Goals);
                    }
                }
            }
            EvaluateRanks();
        }


        /// <summary>
        /// Assigns Rank, SubRank and RankSummary. Teams level on points, goals scored and goal
        /// difference share one rank range.
        /// </summary>
        private void EvaluateRanks()
        {
            IList<TournamentTeam> rankedTeams = null;
            if (SelectedRule == RankSelectionEnum.Scored)
            {
                rankedTeams = TeamsRanking.OrderByDescending(a => a.Points).ThenByDescending(a => a.GoalsScored).ThenByDescending(a => a.GoalsScoredMinusReceived).ToList();
            }
            else
            {
                rankedTeams = TeamsRanking.OrderByDescending(a => a.Points).ThenByDescending(a => a.GoalsScoredMinusReceived).ThenByDescending(a => a.GoalsScored).ToList();
            }
            // Both orderings sort on exactly the three fields used by the tie test below, so tied
            // teams always sit next to each other in rankedTeams.
            int teamsCount = rankedTeams.Count();


            for (int i = 0; i < teamsCount; i++)
            {
                var currentTeam = rankedTeams[i];
                var splitStartRank = i + 1;
                var splitEndRank = 0;
                var rankSummary = splitStartRank.ToString();

                // Finds every other team with identical points, goals scored and goal difference.
                // Because ties are adjacent, these are the teams right after currentTeam.
                var tiedTeams = rankedTeams.Where(nextTeamInRating => nextTeamInRating.Id != currentTeam.Id && nextTeamInRating.Points == currentTeam.Points
                && nextTeamInRating.GoalsScored == currentTeam.GoalsScored
                && nextTeamInRating.GoalsScoredMinusReceived == currentTeam.GoalsScoredMinusReceived);

                var splitTeamsCount = tiedTeams.Count();

                //Split range is not empty
                if (splitTeamsCount > 0)
                {
                    //splitTeamsCount is increased by splitStartRank (p.e. i = 0, splitStartRank = 1, splitTeamsCount = 2 so 2 + 1 = ranking below X
                    splitEndRank = splitStartRank + splitTeamsCount;
                    // Three teams tied at the top give i = 0, splitStartRank = 1, splitTeamsCount
                    // = 2 and splitEndRank = 3, so each gets Rank 1, SubRank 3 and the summary
                    // "1-3". The loop then resumes at i = 3.
                    rankSummary = splitEndRank == 0 ? splitStartRank.ToString() : string.Format("{0}-{1}", splitStartRank, splitEndRank);

                    //Next team rating needs be the same
                    foreach (var splittedTeam in tiedTeams)
                    {
                        splittedTeam.Rank = splitStartRank;
                        splittedTeam.SubRank = splitEndRank;
                        splittedTeam.RankSummary = rankSummary;
                    }
                }
                // A team with no tie keeps SubRank 0 and a summary that is just its position.
                currentTeam.Rank = splitStartRank;
                currentTeam.SubRank = splitEndRank;
                currentTeam.RankSummary = rankSummary;

                //increase the i by splitTeamsCount, this way we will skip the  split ranges
                i = i + splitTeamsCount;
            }
            // Republishes the same teams in their previous order to trigger change notification;
            // sorting by Rank happens afterwards in SaveRound.
            TeamsRanking = new ObservableCollection<TournamentTeam>(TeamsRanking);
        }
        


        /// <summary>
        /// Adds one match result to a team's totals. Single throws if the team id is missing from
        /// TeamsRanking or appears in it twice.
        /// </summary>
        private void UpdateTeamScore(int teamId, int points, int scoredGoals,int receivedGoals)
        {
            TournamentTeam team = TeamsRanking.Single(a => a.Id == teamId);
            team.Points = team.Points + points;
            team.GoalsScored = team.GoalsScored + scoredGoals;
            team.GoalsReceived = team.GoalsReceived + receivedGoals;
        }


    }

}
