/*
 * Runs the page where teams are managed and a league or playoff tournament is started, with one
 * CreateTournamentVM as DataContext holding the lookup lists, the team list and the Notification
 * text. Each button handler works through that view model and reports every outcome by setting
 * Notification. Creating a tournament checks the name, type, team count and rule in turn, stores
 * the Tournament through CreateTournamentVM to get its Id, and builds either shuffled playoff
 * pairs or a two-leg league schedule from GenerateSchedule. It then saves the matches with
 * TournamentsDAL and navigates to the match page with the prepared view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TournamentMaker.Helpers;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for CreateTournament.xaml
    /// </summary>
    public partial class CreateTournament : Page
    {
        /// <summary>
        /// One view model serves the page's whole lifetime; every handler reads and writes it, and
        /// it is also the DataContext.
        /// </summary>
        private CreateTournamentVM TournamentVM;
        public CreateTournament()
        {
            InitializeComponent();

            TournamentVM = new CreateTournamentVM();

            // Ids are cast from ETournamentType. League is added first and PlayOff second, the
            // order the handlers assume when they test SelectedIndex 0 and 1.
            TournamentVM.TTypes = new System.Collections.ObjectModel.ObservableCollection<TournamentsType>();
            TournamentVM.TTypes.Add(new TournamentsType { Id = (int)ETournamentType.League, Name = "League" });
            TournamentVM.TTypes.Add(new TournamentsType { Id = (int)ETournamentType.PlayOff, Name = "PlayOff" });

            // These starting counts are the playoff set; Items_SelectionChanged replaces them once
            // a type is chosen.
            TournamentVM.NoOfTeams = new System.Collections.ObjectModel.ObservableCollection<int>();
            TournamentVM.NoOfTeams.Add(4);
            TournamentVM.NoOfTeams.Add(8);
            TournamentVM.NoOfTeams.Add(16);
            TournamentVM.NoOfTeams.Add(32);
            TournamentVM.NoOfTeams.Add(64);

            // Rule Ids are RankSelectionEnum values, later cast back for
            // LeagueMatchVM.SelectedRule.
            TournamentVM.TournamentsRules = new System.Collections.ObjectModel.ObservableCollection<LeagueRule>();
            TournamentVM.TournamentsRules.Add(new LeagueRule { Id = (int)RankSelectionEnum.Scored, Name = "Scored Goals" });
            TournamentVM.TournamentsRules.Add(new LeagueRule { Id = (int)RankSelectionEnum.ScoredMinusReceived, Name = "Scored vs Recived" });

            TournamentVM.Teams = new System.Collections.ObjectModel.ObservableCollection<Team>();

            TournamentVM.FillDataSource();

            // DataContext is assigned last, after every collection and FillDataSource are in
            // place.
            this.DataContext = TournamentVM;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty or null name only sets a Notification; nothing is added or saved.
            if (!string.IsNullOrEmpty(tb_TrName_Team.Text))
            {
                // The Id comes from the read-only box bound to NewTeamId, so it must hold an integer
                // or int.Parse throws.
                Team newTeam = new Team { Id = int.Parse(tb_TrName_ID.Text), Name = tb_TrName_Team.Text };
                TournamentVM.Teams.Add(newTeam);
                // The team is added to the bound list before it is persisted, and NewTeamId is
                // refreshed afterwards so the next team gets a fresh Id.
                TournamentVM.InsertNewTeam(newTeam);
                TournamentVM.UpdateNewId();
                TournamentVM.Notification = "New Team is Saved";
                tb_TrName_Team.Text = "";
            }
            else
            {
                TournamentVM.Notification = "Please Enter name for Team";
            }
        }

        private void DeleteTeams_Click(object sender, RoutedEventArgs e)
        {
            // Deletion needs at least one selected team; with none, only the notification changes.
            if (TournamentVM.Teams.Where(x => x.IsSelected == true).Count() > 0)
            {
                // ToList copies the selection, so removing items from Teams below does not disturb
                // this enumeration.
                List<Team> teams = TournamentVM.Teams.Where(x => x.IsSelected == true).ToList();

                // The deletion is stored first, and the same items are then taken out of the bound
                // collection.
                TournamentVM.DeleteSelectedTeams(teams);

                foreach (var item in teams)
                {
                    TournamentVM.Teams.Remove(item);
                }
                // NewTeamId is recomputed after deletion because the set of existing Ids has changed.
                TournamentVM.UpdateNewId();
                // For example, two selected teams give "Delete Selected Teams : 2".
                TournamentVM.Notification = "Delete Selected Teams : " + teams.Count; 
            }
            else
            {
                TournamentVM.Notification = "Please Select a team to delete!";
            }
        }

        private void CreateTournamentClick(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure, which only sets a
            // Notification.
            if (string.IsNullOrEmpty(tb_TrName.Text))
            {
                TournamentVM.Notification = "Provide a name for tournament";
            }
            else if (Items.SelectedIndex < 0)
            {
                TournamentVM.Notification = "select a type of the tournament";
            }
            else
            {
                // Index 1 is PlayOff, the second type added to TTypes.
                if (Items.SelectedIndex == 1)
                {
                    // A playoff needs a count chosen and exactly that many selected teams; count 8
                    // with 7 teams selected gives "Please select 8 Teams for Playoff".
                    if (cmb_Teams_Count.SelectedIndex < 0)
                    {
                        TournamentVM.Notification = "Please select number of teams for playoff";
                    }
                    else if (cmb_Teams_Count.SelectedIndex >= 0 &&
                        int.Parse(cmb_Teams_Count.SelectedValue.ToString()) != TournamentVM.Teams.Where(x => x.IsSelected == true).Count())
                    {
                        TournamentVM.Notification = "Please select " + cmb_Teams_Count.SelectedValue.ToString() + " Teams for Playoff";
                    }
                    else
                    {
                        Tournament tournament = new Tournament();
                        tournament.Id = 0;
                        // The rule is optional for a playoff; with none chosen, the first entry in
                        // TournamentsRules, Scored Goals, is used.
                        if (cmb_Teams_rule.SelectedIndex > -1)
                        {
                            tournament.LeagueRule = cmb_Teams_rule.SelectedItem as LeagueRule;
                        }
                        else
                        {
                            tournament.LeagueRule = TournamentVM.TournamentsRules.FirstOrDefault();
                        }
                        tournament.Name = tb_TrName.Text;
                        tournament.Type = (Items.SelectedItem as TournamentsType).Id;
                        tournament.NoOfTeams = cmb_Teams_Count.SelectedIndex >= 0 ? int.Parse(cmb_Teams_Count.SelectedValue.ToString()) : TournamentVM.Teams.Where(x => x.IsSelected == true).Count();
                        tournament.Teams = TournamentVM.Teams.Where(x => x.IsSelected == true).ToList();
                        tournament.CreationDate = DateTime.Now;
                        tournament.LogoImage = ImageHelper.ImageToByte(TournamentVM.LogoImageSource);
                        // CreateTournament returns the stored Id. It replaces the 0 set above and
                        // is the key under which the matches are saved.
                        tournament.Id = TournamentVM.CreateTournament(tournament);

                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/PlayOffMatch.xaml", UriKind.Relative));

                        // The playoff view model starts at round 1 with a single list, Teams[0],
                        // holding every team of the first round.
                        PlayOffMatchVM playOffMatchVM = new PlayOffMatchVM();
                        playOffMatchVM.Tournament = tournament;
                        playOffMatchVM.Teams = new List<List<TournamentTeam>>();
                        playOffMatchVM.Round = 1;
                        playOffMatchVM.Teams.Add(new List<TournamentTeam>());
                        playOffMatchVM.TeamsRanking = new System.Collections.ObjectModel.ObservableCollection<TournamentTeam>();
                        // Ordering by a random key shuffles the teams, so first-round pairings
                        // vary from one run to the next.
                        Random rnd = new Random();
                        foreach (var item in tournament.Teams.OrderBy(x => rnd.Next()))
                        {
                            // The same TournamentTeam object goes into both Teams[0] and
                            // TeamsRanking, so later changes to it appear in both.
                            TournamentTeam t = new TournamentTeam();
                            t.Id = item.Id;
                            t.Name = item.Name;
                            t.Rank = 0;
                            t.Score = 0;
                            t.MWin = 0;
                            t.MatchStatus = MatchStatus.Initiated;
                            playOffMatchVM.Teams[0].Add(t);
                            playOffMatchVM.TeamsRanking.Add(t);
                        }

                        playOffMatchVM.Matches = new List<Match>();

                        // Adjacent teams in the shuffled list meet: 8 teams give pairs 0–1, 2–3,
                        // 4–5 and 6–7, four matches. The count comes from 4 to 64 and equals the
                        // number of selected teams, so j stays in range.
                        for (int i = 0; i < playOffMatchVM.Teams[0].Count; i += 2)
                        {
                            int j = i + 1;
                            Match match = new Match
                            {
                                Id = Guid.NewGuid()
                            };
                            match.SessionNumber = 1;
                            match.RoundNumber = 1;
                            match.Team1Goals = 0;
                            match.Team2Goals = 0;
                            match.Status = MatchStatus.Started;
                            match.Team1 = new MatchTournamentTeam
                            {
                                MatchId = match.Id,
                                Team = playOffMatchVM.Teams[0][i]
                            };
                            // Every first-round playoff match starts at once, so both the match
                            // and its teams are marked Started.
                            match.Team1.Team.MatchStatus = MatchStatus.Started;
                            match.Team2 = new MatchTournamentTeam
                            {
                                MatchId = match.Id,
                                Team = playOffMatchVM.Teams[0][j]
                            };
                            match.Team2.Team.MatchStatus = MatchStatus.Started;

                            playOffMatchVM.Matches.Add(match);
                        }


                        playOffMatchVM.Tournament.TournamentStatus = MatchStatus.Started;


                        // Matches are saved only after the tournament has its stored Id; the page
                        // is then shown with the prepared view model.
                        TournamentsDAL dal = new TournamentsDAL();
                        dal.SaveMatches(playOffMatchVM.Tournament.Id, playOffMatchVM.Matches);


                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new PlayOffMatch(playOffMatchVM));
                    }
                }
                else if (Items.SelectedIndex == 0)
                {
                    // Unlike a playoff, a league also requires a scoring rule to be chosen before
                    // the team count is compared.
                    if (cmb_Teams_Count.SelectedIndex < 0)
                    {
                        TournamentVM.Notification = "Please select number of teams for League";
                    }

                    else if (cmb_Teams_rule.SelectedIndex < 0)
                    {
                        TournamentVM.Notification = "Please select Scoring Creiteria for league";
                    }
                    else if (cmb_Teams_Count.SelectedIndex >= 0 &&
                        int.Parse(cmb_Teams_Count.SelectedValue.ToString()) != TournamentVM.Teams.Where(x => x.IsSelected == true).Count())
                    {
                        TournamentVM.Notification = "Please select " + cmb_Teams_Count.SelectedValue.ToString() + " Teams for League";
                    }
                    else
                    {
                        Tournament tournament = new Tournament();
                        tournament.Id = 0;
                        if(cmb_Teams_rule.SelectedIndex>-1)
                        {
                            tournament.LeagueRule = cmb_Teams_rule.SelectedItem as LeagueRule;
                        }
                        else
                        {
                            tournament.LeagueRule = TournamentVM.TournamentsRules.FirstOrDefault();
                        }
                        tournament.Name = tb_TrName.Text;
                        tournament.Type = (Items.SelectedItem as TournamentsType).Id;
                        tournament.NoOfTeams = cmb_Teams_Count.SelectedIndex >= 0 ? int.Parse(cmb_Teams_Count.SelectedValue.ToString()) : TournamentVM.Teams.Where(x => x.IsSelected == true).Count();
                        tournament.Teams = TournamentVM.Teams.Where(x => x.IsSelected == true).ToList();
                        tournament.CreationDate = DateTime.Now;
                        tournament.LogoImage = ImageHelper.ImageToByte(TournamentVM.LogoImageSource);
                        tournament.Id = TournamentVM.CreateTournament(tournament);

                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/LeagueMatch.xaml", UriKind.Relative));

                        LeagueMatchVM leagueMatchVM = new LeagueMatchVM();
                        leagueMatchVM.Tournament = tournament;
                        // The rule's Id was set from RankSelectionEnum, so it casts straight back.
                        leagueMatchVM.SelectedRule = (RankSelectionEnum)tournament.LeagueRule.Id;
                        leagueMatchVM.Teams = new List<List<TournamentTeam>>();
                        leagueMatchVM.Round = 1;
                        leagueMatchVM.BaseRound = 0;

                        leagueMatchVM.Teams.Add(new List<TournamentTeam>());
                        leagueMatchVM.TeamsRanking = new System.Collections.ObjectModel.ObservableCollection<TournamentTeam>();
                        // League teams keep their selection order; no shuffle is applied.
                        foreach (var item in tournament.Teams)
                        {
                            TournamentTeam t = new TournamentTeam();
                            t.Id = item.Id;
                            t.Name = item.Name;
                            t.Rank = 0;
                            t.Score = 0;
                            t.MWin = 0;
                            t.MatchStatus = MatchStatus.Initiated;
                            leagueMatchVM.Teams[0].Add(t);
                            leagueMatchVM.TeamsRanking.Add(t);
                        }

                        // An odd count gets a placeholder team with Id int.MaxValue and
                        // IsDummyTeam set, so the schedule always sees an even count. The
                        // placeholder stays out of TeamsRanking. For example, 5 teams become 6,
                        // and the team drawn against the placeholder has no real opponent that
                        // round.
                        if (leagueMatchVM.Teams[0].Count % 2 != 0)
                        {
                            TournamentTeam t = new TournamentTeam();
                            t.Id = int.MaxValue;
                            t.Name = "Dummy team";
                            t.Rank = 0;
                            t.Score = 0;
                            t.MWin = 0;
                            t.IsDummyTeam = true;
                            t.MatchStatus = MatchStatus.Initiated;
                            leagueMatchVM.Teams[0].Add(t);
                        }

                        leagueMatchVM.Matches = new List<Match>();

                        // This count includes the placeholder when one was added.
                        var numberOfTeams = leagueMatchVM.Teams[0].Count;
                        // schedule[team, round] holds the index in Teams[0] of that team's
                        // opponent, for each of count−1 rounds.
                        int[,] schedule = GenerateSchedule(leagueMatchVM.Teams[0].Count);
                        for (int round = 0; round <= schedule.GetUpperBound(1); round++)
                        {
                            for (int team = 0; team < numberOfTeams; team++)
                            {
                                // Every pair appears twice in the table, once from each side, and
                                // team < opponent keeps only one of them. In round 0 of a 4-team
                                // schedule the pairs are 0–3 and 1–2, so only teams 0 and 1
                                // produce matches.
                                if (schedule[team, round] >= 0 && team < schedule[team, round])
                                {
                                    int i = team;
                                    int j = schedule[team, round];

                                    Match match1 = new Match
                                    {
                                        Id = Guid.NewGuid()
                                    };
                                    match1.Team1Goals = 0;
                                    match1.Team2Goals = 0;
                                    // First legs fill rounds 1 to count−1 in session 1.
                                    match1.RoundNumber = round + 1;
                                    match1.SessionNumber = 1;
                                    match1.Status = MatchStatus.Initiated;
                                    match1.Team1 = new MatchTournamentTeam
                                    {
                                        MatchId = match1.Id,
                                        Team = leagueMatchVM.Teams[0][i]
                                    };
                                    match1.Team1.Team.MatchStatus = MatchStatus.Started;
                                    match1.Team2 = new MatchTournamentTeam
                                    {
                                        MatchId = match1.Id,
                                        Team = leagueMatchVM.Teams[0][j]
                                    };
                                    match1.Team2.Team.MatchStatus = MatchStatus.Started;
                                    leagueMatchVM.Matches.Add(match1);
                                    Match match2 = new Match
                                    {
                                        Id = Guid.NewGuid()
                                    };
                                    match2.Team1Goals = 0;
                                    match2.Team2Goals = 0;
                                    // The return leg is shifted by count−1 rounds and swaps home
                                    // and away. With 4 teams, round index 0 gives a first leg in
                                    // round 1 and a return leg in round 4, so the return legs take
                                    // rounds 4 to 6.
                                    match2.RoundNumber = round + 1 + leagueMatchVM.Teams[0].Count - 1;
                                    match2.SessionNumber = 2;
                                    match2.Status = MatchStatus.Initiated;
                                    match2.Team2 = new MatchTournamentTeam
                                    {
                                        MatchId = match2.Id,
                                        Team = leagueMatchVM.Teams[0][i]
                                    };
                                    match2.Team2.Team.MatchStatus = MatchStatus.Started;
                                    match2.Team1 = new MatchTournamentTeam
                                    {
                                        MatchId = match2.Id,
                                        Team = leagueMatchVM.Teams[0][j]
                                    };
                                    match2.Team1.Team.MatchStatus = MatchStatus.Started;
                                    leagueMatchVM.Matches.Add(match2);
                                }
                            }
                        }
                        // Only round-1 matches start now; matches in later rounds stay Initiated.
                        foreach (var item in leagueMatchVM.Matches.Where(a => a.RoundNumber == 1))
                        {
                            item.Status = MatchStatus.Started;
                        }
                        leagueMatchVM.Round = 1;
                        leagueMatchVM.Session = 1;
                        leagueMatchVM.Tournament.TournamentStatus = MatchStatus.Started;

                        // Both legs go out in one save under the stored tournament Id.
                        TournamentsDAL dal = new TournamentsDAL();
                        dal.SaveMatches(leagueMatchVM.Tournament.Id, leagueMatchVM.Matches);

                        (System.Windows.Application.Current as App).Handler.MainNavigator.Navigate(new LeagueMatch(leagueMatchVM));
                    }
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Builds a round robin by the circle method for an even numberOfTeams: the last team stays
        /// fixed while the others rotate, giving numberOfTeams−1 rounds in which every team meets
        /// every other team once.
        /// </summary>
        private int[,] GenerateSchedule(int numberOfTeams)
        {
            // The first N1 teams are scheduled as an odd group, in which one team sits out each
            // round. R is the number of pairs among the rest; for 4 teams, N1 is 3 and R is 1.
            int N1 = numberOfTeams - 1;
            int R = (N1 - 1) / 2;
            int[,] result = new int[N1, N1];
            int[] arr = new int[N1];
            int i = 0;
            for (; i < N1; i++)
                arr[i] = i;
            i = 0;
            for (; i < N1; i++)
            {
                int k = 0;
                while (k < R)
                {
                    // Pairs are taken outward from the middle of arr, at positions R−k and R+k+1,
                    // while arr[0] is left without a partner and marked −1.
                    int ii = arr[(R - k)];
                    int jj = arr[(R + k + 1)];
                    result[ii, i] = jj;
                    result[jj, i] = ii;
                    k++;
                }
                result[arr[0], i] = -1;
                // Rotating arr right by one gives the next round's arrangement; Array.Copy handles
                // the overlapping source and destination.
                int t = arr[(arr.Length - 1)];
                Array.Copy(arr, 0, arr, 1, arr.Length - 1);
                arr[0] = t;
            }
            // Each −1 is replaced by the fixed last team, which gets that team as its own
            // opponent, so no −1 is returned. With 4 teams: round 0 is 1–2 plus 0–3, round 1 is
            // 0–1 plus 2–3, round 2 is 0–2 plus 1–3.
            int[,] returnResult = new int[numberOfTeams, numberOfTeams - 1];
            for (int m = 0; m < numberOfTeams - 1; m++)
            {
                i = 0;
                for (; i < (numberOfTeams - 1); i++)
                {
                    if (result[m, i] == -1)
                    {
                        returnResult[m, i] = numberOfTeams - 1;
                        returnResult[numberOfTeams - 1, i] = m;
                    }
                    else
                    {
                        returnResult[m, i] = result[m, i];
                    }
                }
            }
            return returnResult;
        }

        private void Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // PlayOff offers powers of two from 4 to 64, and League offers every size from 2 to
            // 20.
            if ((sender as ComboBox).SelectedIndex == 1)
            {
                TournamentVM.NoOfTeams.Clear();
                TournamentVM.NoOfTeams.Add(4);
                TournamentVM.NoOfTeams.Add(8);
                TournamentVM.NoOfTeams.Add(16);
                TournamentVM.NoOfTeams.Add(32);
                TournamentVM.NoOfTeams.Add(64);
            }
            else if ((sender as ComboBox).SelectedIndex == 0)
            {
                TournamentVM.NoOfTeams.Clear();
                // The bound i < 21 makes 20 the largest league size.
                for (int i = 2; i < 21; i++)
                {
                    TournamentVM.NoOfTeams.Add(i);
                }
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Every team in the list becomes selected, and the create checks count it as chosen.
            foreach (var item in TournamentVM.Teams)
            {
                item.IsSelected = true;
            }
        }
    }
}
