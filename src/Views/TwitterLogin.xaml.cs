/*
 * TwitterLogin runs a Twitter sign-in in an embedded browser. It clears the browser session, opens
 * the auth URL, passes each navigation to the view model and captures the verifier when the
 * success page loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using TournamentMaker.ViewModels;
using MahApps.Metro.Controls;
using System.Runtime.InteropServices;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for TwitterLogin.xaml
    /// </summary>
    public partial class TwitterLogin : MetroWindow
    {
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;


        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);


        TwitterLoginVM _viewModel;
        public TwitterLogin(string authUrl)
        {
            InitializeComponent();

            _viewModel = new TwitterLoginVM();
            DataContext = _viewModel;
            // Ends the WinINet browser session before navigating, so the login page does not reuse
            // a session left from an earlier sign-in.
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
            WBrowser.Navigate(authUrl);
        }

        private void WBrowser_OnNavigated(object sender, NavigationEventArgs e)
        {
            _viewModel.OnNavigatedHandler(e);
            // The prefix check matches any query string that follows the success page.
            if (e.Uri.ToString().StartsWith("https://twitter.com/login_success.html"))
            {
                // Assumes the verifier is the second query parameter. For example,
                // "?oauth_token=a&oauth_verifier=b" yields "b". The window then closes, leaving
                // Verifier on the view model.
                _viewModel.Verifier = e.Uri.Query.Split('&')[1].Replace("oauth_verifier=", "");
                Close();
            }
        }
    }
}
