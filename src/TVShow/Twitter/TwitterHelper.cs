/*
 * Posts a status with the connected account. It signs the request with OAuth HMAC-SHA1 using the
 * app's consumer keys from TwitterSettings and the token pair of the TwitterAccess given to the
 * constructor, then sends it as a POST to statuses/update through Hammock's RestClient. The
 * request is started with an empty callback, so NewTweet returns at once and reports nothing back.
 */
using Hammock;
using Hammock.Authentication.OAuth;
using Hammock.Web;

namespace TVShow
{
    /// <summary>Posts tweets with the connected account.</summary>
    public class TwitterHelper
    {
        private readonly TwitterAccess access;

        public TwitterHelper(TwitterAccess access)
        {
            this.access = access;
        }

        public void NewTweet(string status)
        {
            // A null access passed to the constructor makes this initializer throw
            // NullReferenceException when it reads the token.
            var credentials = new OAuthCredentials
            {
                Type = OAuthType.ProtectedResource,
                SignatureMethod = OAuthSignatureMethod.HmacSha1,
                ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader,
                ConsumerKey = TwitterSettings.ConsumerKey,
                ConsumerSecret = TwitterSettings.ConsumerKeySecret,
                Token = access.AccessToken,
                TokenSecret = access.AccessTokenSecret,
                Version = TwitterSettings.OAuthVersion
            };

            var client = new RestClient
            {
                Authority = "https://api.twitter.com",
                Credentials = credentials,
                HasElevatedPermissions = true
            };

            var request = new RestRequest { Path = "/1/statuses/update.json", Method = WebMethod.Post };
            request.AddParameter("status", status);
            client.BeginRequest(request, (req, response, state) => { });
        }
    }
}
