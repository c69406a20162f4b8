using System;
using System.Configuration;
using System.Windows;

namespace TournamentMaker.Controllers
{
    using TournamentMaker.ViewModels;
    using TournamentMaker.Views;
    using TweetSharp;

    /// <summary>
    /// Responsible for publishing new posts to the user's Twitter wall.
    /// </summary>
    internal class TwitterController
    {
        #region Constants
        /// <summary>
        /// AppDomain data keys for the saved token pair; they last only while the process runs.
        /// </summary>
        private const string accessTokenName = "twitterAccessToken";
        private const string accessTokenSecretName = "twitterAccessSecret";
        /// <summary>
        /// Static, so a token pair obtained once is reused by every instance of this controller.
        /// </summary>
        private static string _accessToken;
        private static string _accessTokenSecret;
        #endregion

        #region Client Info
        /// <summary>
        /// Gets the consumer secret.
        /// </summary>
        /// <value>
        /// The consumer secret.
        /// </value>
        private string ConsumerSecret => ConfigurationManager.AppSettings["ConsumerSecret"];

        /// <summary>
        /// Gets the consumer key.
        /// </summary>
        /// <value>
        /// The consumer key.
        /// </value>
        private string ConsumerKey => ConfigurationManager.AppSettings["ConsumerKey"];
        #endregion

        #region Methods
        public bool CheckAuthentication()
        {
            // Checks only the token key; the secret is assumed to have been saved together with it
            // by SaveAccessToken.
            var isAuthenticated = AppDomain.CurrentDomain.GetData(accessTokenName) != null;
            return isAuthenticated;
        }

        /// <summary>
        /// Tweets the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void Tweet(string message)
        {
            var service = new TwitterService(new TwitterClientInfo()
            {
                ConsumerKey = this.ConsumerKey,
                ConsumerSecret = this.ConsumerSecret
            });

            // Without a stored token the full OAuth sign-in runs here, showing a modal login
            // window before anything is tweeted.
            if (!this.CheckAuthentication())
            {
                // Step 1 - Retrieve an OAuth Request Token
                OAuthRequestToken requestToken = service.GetRequestToken();

                // Step 2 - Redirect to the OAuth Authorization URL
                Uri uri = service.GetAuthorizationUri(requestToken);

                TwitterLogin loginWnd = new TwitterLogin(uri.ToString());
                loginWnd.ShowDialog();

                // The login window's DataContext must be a TwitterLoginVM, otherwise this is null
                // and the next line throws.
                var loginViewModel = loginWnd.DataContext as TwitterLoginVM;

                // A null verifier means the user closed the window without signing in; nothing is
                // saved and no tweet is sent.
                if (loginViewModel.Verifier != null)
                {
                    // Step 3 - Exchange the Request Token for an Access Token
                    OAuthAccessToken access = service.GetAccessToken(requestToken, loginViewModel.Verifier);

                    // TweetSharp returns "?" for the token and secret when the exchange fails, so
                    // only real values are stored.
                    if (access.Token != "?" && access.TokenSecret != "?")
                    {
                        _accessToken = access.Token;
                        _accessTokenSecret = access.TokenSecret;
                        this.SaveAccessToken(access.Token, access.TokenSecret);
                    }
                }
            }
            else
            {
                // Reload from AppDomain data, which stays the source for the static fields.
                _accessToken = AppDomain.CurrentDomain.GetData(accessTokenName) as string;
                _accessTokenSecret = AppDomain.CurrentDomain.GetData(accessTokenSecretName) as string;
            }

            // Step 4 - User Authenticates Using the Access Token
            if (this.CheckAuthentication())
            {
                // Reached only when a token is stored, either from before or from the exchange
                // just above.
                service.AuthenticateWith(_accessToken, _accessTokenSecret);

                try
                {
                    // Step 5 - Post new message to user's wall.
                    service.SendTweet(new SendTweetOptions { Status = message });
                    MessageBox.Show("Posted to Twitter successfully.");
                }
                catch (Exception)
                {
                    MessageBox.Show("Posting to Twitter failed.");
                    // Rethrown after the message so the caller sees the failure too.
                    throw;
                }
            }
        }

        public void SaveAccessToken(string accessToken, string accessTokenSecret)
        {
            // The token and secret are always written as a pair; CheckAuthentication tests only
            // the first.
            AppDomain.CurrentDomain.SetData(accessTokenName, accessToken);
            AppDomain.CurrentDomain.SetData(accessTokenSecretName, accessTokenSecret);
        }
        #endregion
    }
}
