/*
 * LeagueMatch displays a league match bound to the LeagueMatchVM it is given. Its button returns
 * to the previous page.
 */
using System.Windows;
using System.Windows.Controls;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for LeagueMatch.xaml
    /// </summary>
    public partial class LeagueMatch : Page
    {
        LeagueMatchVM _ViewModel;

        public LeagueMatch()
        {
            InitializeComponent();
            // This constructor never sets DataContext, so the page shows no bound data.
            _ViewModel = new LeagueMatchVM();
        }

        public LeagueMatch(LeagueMatchVM vm)
        {
            InitializeComponent();
            _ViewModel = vm;
            this.DataContext = _ViewModel;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Checks the frame's journal first. When there is no earlier page, the click does
            // nothing.
            if ((Application.Current as App).Handler.MainNavigator.CanGoBack)
            {
                (Application.Current as App).Handler.MainNavigator.GoBack();
            }
        }
    }
}
