// Stand-in for the Facebook SDK's FacebookClient: Facebook can't be reached, so this is a plain
// sign-in stand-in (signing in is taken as granted, as in the TweetSharp stand-in) that issues its
// own access tokens, and each post is appended to a local feed file, FacebookFeed.txt in the
// working directory.
using System;
using System.Dynamic;
using System.IO;

namespace Facebook
{
    public class FacebookClient
    {
        public const string FeedFileName = "FacebookFeed.txt";

        private readonly string _accessToken;

        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            _accessToken = accessToken;
        }

        /// <summary>
        /// Signing in is taken as granted: the address is the redirect_uri parameter with a new
        /// access token first in the fragment, as the login window cuts it out.
        /// </summary>
        public Uri GetLoginUrl(object parameters)
        {
            var redirectUri = parameters.GetType().GetProperty("redirect_uri").GetValue(parameters) as string;
            return new Uri(string.Format("{0}#access_token={1}&expires_in=3600", redirectUri, Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Appends the post (path and the message parameter) to the feed file and returns an
        /// object whose id is the new post's id.
        /// </summary>
        public object Post(string path, object parameters)
        {
            if (string.IsNullOrEmpty(_accessToken))
            {
                throw new InvalidOperationException("An access token is required to post.");
            }

            var message = parameters?.GetType().GetProperty("message")?.GetValue(parameters) as string;
            var id = Guid.NewGuid().ToString("N");
            File.AppendAllText(FeedFileName, string.Format("[{0}] {1}{2}{3}{2}", id, path, Environment.NewLine, message));

            dynamic result = new ExpandoObject();
            result.id = id;
            return result;
        }
    }
}
