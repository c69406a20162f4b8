/*
 * Keeps a Facebook access token in a process-wide AppDomain data slot and posts wall messages with
 * it; SaveAccessToken has to run first, since CheckAuthentication and Post only look for that
 * slot.
 */
namespace TournamentMaker.Controllers
{
    using Facebook;
    using System;
    using System.Windows;

    /// <summary>
    /// Responsible for publishing new posts to the user's Facebook wall.
    /// </summary>
    public class FacebookController
    {
        #region Constants
        private const string accessTokenName = "accessToken";
        #endregion

        #region Methods
        public bool CheckAuthentication()
        {
            // Any non-null object stored under the key counts as authenticated; the token itself
            // is not checked.
            var isAuthenticated = AppDomain.CurrentDomain.GetData(accessTokenName) != null;
            return isAuthenticated;
        }

        public bool Post(string messageValue)
        {
            var isSuccess = false;
            // Without a saved token nothing is sent and false is returned; exceptions from the
            // Graph API call are not caught here, so they reach the caller.
            if (CheckAuthentication())
            {
                var accessToken = AppDomain.CurrentDomain.GetData(accessTokenName) as string;
                var fb = new FacebookClient(accessToken);

                // "me/feed" is the Graph API path for the signed-in user's own feed, and the
                // anonymous object supplies the message parameter.
                dynamic result = fb.Post("me/feed", new
                {
                    message = messageValue,
                });

                var id = result.id;
                isSuccess = true;

                MessageBox.Show("Posted to Facebook successfully.");
            }
            return isSuccess;
        }

        public void SaveAccessToken(string accessToken)
        {
            AppDomain.CurrentDomain.SetData(accessTokenName, accessToken);
        }
        #endregion
    }
}
