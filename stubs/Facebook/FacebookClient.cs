// Stand-in for the Facebook SDK's FacebookClient: Facebook can't be reached, so each post is
// appended to a local feed file, FacebookFeed.txt in the working directory.
using System;
using System.Dynamic;
using System.IO;

namespace Facebook
{
    public class FacebookClient
    {
        public const string FeedFileName = "FacebookFeed.txt";

        private readonly string _accessToken;

        public FacebookClient(string accessToken)
        {
            _accessToken = accessToken;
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
