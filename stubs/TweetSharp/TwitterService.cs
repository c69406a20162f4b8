// Stand-in for TweetSharp: Twitter can't be reached, so this is a plain sign-in stand-in that
// issues its own tokens and verifiers and keeps each tweet in a local file, Tweets.txt in the
// working directory.
using System;
using System.Collections.Generic;
using System.IO;

namespace TweetSharp
{
    public class TwitterClientInfo
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
    }

    public class OAuthRequestToken
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }

    public class OAuthAccessToken
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }

    public class SendTweetOptions
    {
        public string Status { get; set; }
    }

    public class TwitterStatus
    {
        public long Id { get; set; }
        public string Text { get; set; }
    }

    public class TwitterService
    {
        public const string TweetsFileName = "Tweets.txt";

        private readonly Dictionary<string, string> _verifiers = new Dictionary<string, string>();
        private string _accessToken;

        public TwitterService(TwitterClientInfo clientInfo)
        {
        }

        public OAuthRequestToken GetRequestToken()
        {
            var requestToken = new OAuthRequestToken { Token = NewToken(), TokenSecret = NewToken() };
            _verifiers[requestToken.Token] = NewToken();
            return requestToken;
        }

        /// <summary>
        /// Signing in is taken as granted: the address is the callback that the login window waits
        /// for, with the token first and the verifier second.
        /// </summary>
        public Uri GetAuthorizationUri(OAuthRequestToken requestToken)
        {
            return new Uri(string.Format("https://twitter.com/login_success.html?oauth_token={0}&oauth_verifier={1}",
                requestToken.Token, _verifiers[requestToken.Token]));
        }

        /// <summary>
        /// "?" for token and secret when the verifier is not the one issued for the request token.
        /// </summary>
        public OAuthAccessToken GetAccessToken(OAuthRequestToken requestToken, string verifier)
        {
            string issued;
            if (requestToken == null || !_verifiers.TryGetValue(requestToken.Token, out issued) || issued != verifier)
            {
                return new OAuthAccessToken { Token = "?", TokenSecret = "?" };
            }
            _verifiers.Remove(requestToken.Token);
            return new OAuthAccessToken { Token = NewToken(), TokenSecret = NewToken() };
        }

        public void AuthenticateWith(string token, string tokenSecret)
        {
            _accessToken = token;
        }

        /// <summary>
        /// Null when no access token has been given, as no tweet can be sent then.
        /// </summary>
        public TwitterStatus SendTweet(SendTweetOptions options)
        {
            if (string.IsNullOrEmpty(_accessToken))
            {
                return null;
            }
            var status = new TwitterStatus { Id = DateTime.UtcNow.Ticks, Text = options.Status };
            File.AppendAllText(TweetsFileName, string.Format("[{0}]{1}{2}{1}", status.Id, Environment.NewLine, status.Text));
            return status;
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
