/*
 * FinalRanking shows a finished tournament's teams and matches through a FinalRankingVM. The teams
 * are sorted by rank for display. Its button returns to Home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for FinalRanking.xaml
    /// </summary>
    public partial class FinalRanking : Page
    {
        FinalRankingVM _ViewModel;

        public FinalRanking()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two data constructors differ only in parameter order and do the same work.
        /// </summary>
        public FinalRanking(Tournament tournament, List<TournamentTeam> teams, IList<Match> matches)
        {
            InitializeComponent();
            _ViewModel = new FinalRankingVM();
            _ViewModel.Tournament = tournament;
            // Ties on Rank are broken by SubRank. For example, (1,2), (1,1), (2,0) become (1,1),
            // (1,2), (2,0). A null list leaves Teams at the view model's default.
            if (teams != null)
                _ViewModel.Teams = teams.OrderBy(a => a.Rank).ThenBy(a => a.SubRank).ToList();
            if (matches != null)
                _ViewModel.Matches = matches;
            // DataContext is set last, so bindings read the already-filled view model.
            this.DataContext = _ViewModel;
        }

        /// <summary>
        /// Takes any IList of teams, while the other constructor takes a List. The sort copies the
        /// teams into a new List either way.
        /// </summary>
        public FinalRanking(IList<TournamentTeam> teams, Tournament tournament, IList<Match> matches)
        {
            InitializeComponent();
            _ViewModel = new FinalRankingVM();
            _ViewModel.Tournament = tournament;
            if (teams != null)
                _ViewModel.Teams = teams.OrderBy(a => a.Rank).ThenBy(a => a.SubRank).ToList();
            if (matches != null)
                _ViewModel.Matches = matches;
            this.DataContext = _ViewModel;
        }

        /// <summary>
        /// Navigates to Home by URI through the main window's frame rather than going back through
        /// the journal.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/Home.xaml", UriKind.Relative));
        }
    }
}
