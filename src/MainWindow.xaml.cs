/*
 * MainWindow hosts the MainNavigator frame that every page navigates through. Once loaded, it
 * shows Home and registers itself with App.
 */
using MahApps.Metro.Controls;
using System;
using TournamentMaker.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TournamentMaker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Handler is set only here, after the window has loaded, so the page buttons that use
            // it work once the window is shown.
            MainNavigator.Source = new Uri("Views/Home.xaml", UriKind.Relative);
            (Application.Current as App).Handler = this;
        }
    }
}
