/*
 * LoadTournament binds a new LoadTournamentVM, which supplies all of the page's data and
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for LoadTournament.xaml
    /// </summary>
    public partial class LoadTournament : Page
    {
        LoadTournamentVM LTVM;

        public LoadTournament()
        {
            InitializeComponent();
            LTVM = new LoadTournamentVM();
            DataContext = LTVM;
        }
    }
}
