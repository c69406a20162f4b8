/*
 * PlayOffMatch displays a play-off match bound to the PlayOffMatchVM passed in by the caller.
 */
using System.Windows;
using System.Windows.Controls;
using TournamentMaker.ViewModels;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for PlayOffMatch.xaml
    /// </summary>
    public partial class PlayOffMatch : Page
    {
        PlayOffMatchVM _ViewModel;

        /// <summary>
        /// Leaves _ViewModel null and sets no DataContext.
        /// </summary>
        public PlayOffMatch()
        {
            InitializeComponent();
        }

        public PlayOffMatch(PlayOffMatchVM vm)
        {
            InitializeComponent();
            _ViewModel = vm;
            this.DataContext = _ViewModel;
        }
    }
}
