/*
 * App keeps the main window in Handler so pages can reach its navigation frame, and forwards
 * data-source setup to MasterDAL.
 */
using System.Windows;
using System.Windows.Threading;
using TournamentMaker.Models;
using TournamentMaker.ViewModels;

namespace TournamentMaker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        internal void InitializeDataSource()
        {
            MasterDAL.InitializeDataSource();
        }

        /// <summary>
        /// Stays null until MainWindow's Loaded handler assigns it, so pages reading it earlier
        /// would fail.
        /// </summary>
        public MainWindow Handler = null;
    }

}
