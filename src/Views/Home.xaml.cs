/*
 * Home is the start page. It builds a HomeVM, loads the saved tournaments into it and binds it.
 * Its tiles create a tournament, load one or quit.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Page
    {
        HomeVM _ViewModel;
        public Home()
        {
            InitializeComponent();
            _ViewModel = new HomeVM();
            // Runs before GetSavedTournaments, and both run before DataContext is set.
            _ViewModel.InitializeDataSet();
            _ViewModel.SavedTournament = _ViewModel.GetSavedTournaments();
            DataContext = _ViewModel;
        }

        /// <summary>
        /// Opens the tournament-creation page in the main window's frame.
        /// </summary>
        private void Tile_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/CreateTournament.xaml", UriKind.Relative));
        }

        private void Tile_Click_1(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this page.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Opens the page for loading a saved tournament.
        /// </summary>
        private void Tile_Click_2(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).Handler.MainNavigator.Navigate(new Uri("Views/LoadTournament.xaml", UriKind.Relative));
        }
    }
}
