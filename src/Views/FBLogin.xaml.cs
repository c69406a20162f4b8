/*
 * Shows an embedded browser at the view model's authorize address. Once a navigation reaches the
 * Facebook login-success page, it takes the access token from the URL fragment, saves it through
 * FacebookController and closes the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TournamentMaker.Controllers;
using TournamentMaker.ViewModels;
using MahApps.Metro.Controls;

namespace TournamentMaker.Views
{
    /// <summary>
    /// Interaction logic for FBLogin.xaml
    /// </summary>
    public partial class FBLogin : MetroWindow
    {
        private const string accessTokenName = "accessToken";
        private FBLoginVM _viewModel = null;
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
        
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
        
        private string _accessToken = string.Empty;
        
        public FBLogin()
        {
            InitializeComponent();
            _viewModel = new FBLoginVM();
            // Ends the WinINet browser session before the page loads, so session cookies from an
            // earlier login are dropped.
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
            WBrowser.Navigate(_viewModel.AuthorizeUri);
        }

        private void WBrowser_OnNavigated(object sender, NavigationEventArgs e)
        {
            // The view model sees every navigation, including pages before login succeeds.
            _viewModel.OnNavigatedHandler(e);

            if (e.Uri.ToString().StartsWith("https://www.facebook.com/connect/login_success.html"))
            {
                // The fragment "#access_token=abc&expires_in=60" splits to "#access_token=abc",
                // which becomes "abc".
                string token = e.Uri.Fragment.Split('&')[0].Replace("#access_token=", "");

                FacebookController fController = new FacebookController();
                fController.SaveAccessToken(token);

                this.Close();
            }
        }
    }
}
