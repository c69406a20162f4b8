/*
 * Builds the address for a Facebook login popup with the Facebook client library, using the app id
 * from application settings, and holds a Message string for the view.
 */
using System;
using System.Windows;
using System.Configuration;
using System.Windows.Controls;
using System.Windows.Navigation;
using Facebook;

namespace TournamentMaker.ViewModels
{
    public class FBLoginVM : ViewModelBase
    {
        private string _message;

        public string AuthorizeUri
        {
            get
            {
                // Computed on every read; the user_agent type asks for a token returned through
                // the fixed login_success redirect, with page-management and publishing scopes.
                return new FacebookClient().GetLoginUrl(new
                {
                    client_id = ConfigurationManager.AppSettings["appId"],
                    redirect_uri = "https://www.facebook.com/connect/login_success.html",
                    type = "user_agent",
                    display = "popup",
                    scope = "manage_pages,publish_actions"
                }).AbsoluteUri;
            }
        }

        public string Message
        {
            get { return _message; }
            // The setter raises no change notification, so a bound view only sees the value that
            // was set before binding.
            set { _message = value; }
        }

        public FBLoginVM()
        {
        }

        public FBLoginVM(string message)
        {
            Message = message;
        }

        public void OnNavigatedHandler(NavigationEventArgs e)
        {
        }
    }
}
