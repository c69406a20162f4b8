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
        /// <summary>
        /// The {0} placeholder receives the appId setting. The user_agent type with the
        /// login_success redirect asks for a desktop-style token flow, and scope lists the
        /// requested permissions.
        /// </summary>
        private const string _authorizeUri =
            "https://graph.facebook.com/oauth/authorize?client_id={0}&redirect_uri=https://www.facebook.com/connect/login_success.html&type=user_agent&display=popup&scope=manage_pages,publish_actions";

        private string _message;

        public string AuthorizeUri
        {
            get { return new Uri(string.Format(_authorizeUri, ConfigurationManager.AppSettings["appId"])).AbsoluteUri; }
        }

        public string Message
        {
            get { return _message; }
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
