// Replacement of Hammock (Hammock, Hammock.Authentication.OAuth, Hammock.Web): a REST client that sends a request to
// Authority + Path over HTTP, signed with OAuth 1.0a HMAC-SHA1 in the Authorization header, and hands the answer to a
// callback on a network thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Hammock.Authentication.OAuth;
using Hammock.Web;

#pragma warning disable SYSLIB0014 // HttpWebRequest: what the app itself uses, with the same proxy settings

namespace Hammock
{
    /// <summary>Called on a network thread with the request and its answer (TwitterAuthPage.TwitterRequestTokenCompleted, RequestAccessTokenCompleted).</summary>
    public delegate void RestCallback(RestRequest request, RestResponse response, object userState);

    /// <summary>A request: Path under the client's Authority, its method and parameters.</summary>
    public class RestRequest
    {
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        public string Path { get; set; }
        public WebMethod Method { get; set; }

        /// <summary>A parameter: in the query for GET, in the form body for POST; part of the OAuth signature.</summary>
        public void AddParameter(string name, string value)
        {
            parameters.Add(new KeyValuePair<string, string>(name, value ?? ""));
        }

        internal List<KeyValuePair<string, string>> Parameters
        {
            get { return parameters; }
        }
    }

    /// <summary>The answer: its body as text (empty when no answer came).</summary>
    public class RestResponse
    {
        public string Content { get; internal set; }
    }

    public class RestClient
    {
        public string Authority { get; set; }
        public OAuthCredentials Credentials { get; set; }

        /// <summary>Kept only: on the phone it chose the browser's or the client's network stack.</summary>
        public bool HasElevatedPermissions { get; set; }

        public void BeginRequest(RestRequest request, RestCallback callback)
        {
            Task.Run(async () =>
            {
                RestResponse response = await SendAsync(request);
                if (callback != null)
                    callback(request, response, null);
            });
        }

        private async Task<RestResponse> SendAsync(RestRequest request)
        {
            var response = new RestResponse { Content = "" };
            try
            {
                string authority = Authority ?? "";
                string path = request.Path ?? "";
                if (path.Length > 0 && !path.StartsWith("/") && !authority.EndsWith("/"))
                    path = "/" + path;
                var url = new Uri(authority + path);
                bool post = request.Method == WebMethod.Post;
                string method = post ? "POST" : "GET";

                string form = OAuthCredentials.EncodeParameters(request.Parameters);
                if (!post && form.Length > 0)
                    url = new Uri(url.AbsoluteUri + (string.IsNullOrEmpty(url.Query) ? "?" : "&") + form);

                var web = (HttpWebRequest)WebRequest.Create(url);
                web.Method = method;

                if (Credentials != null)
                    web.Headers[HttpRequestHeader.Authorization] = Credentials.GetAuthorizationHeader(method, url, post ? request.Parameters : null);

                if (post)
                {
                    web.ContentType = "application/x-www-form-urlencoded";
                    byte[] body = Encoding.UTF8.GetBytes(form);
                    using (Stream stream = await web.GetRequestStreamAsync())
                    {
                        await stream.WriteAsync(body, 0, body.Length);
                    }
                }

                using (var answer = (HttpWebResponse)await web.GetResponseAsync())
                {
                    Read(answer, response);
                }
            }
            catch (WebException ex)
            {
                var answer = ex.Response as HttpWebResponse;
                if (answer != null)
                {
                    using (answer)
                    {
                        Read(answer, response);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any failure without an HTTP answer, such as a network error or a bad URL, ends here
            // with an empty Content. Nothing tells that apart from an empty body, unlike Hammock,
            // whose response also carries the status code and the error.
            return response;
        }

        private static void Read(HttpWebResponse answer, RestResponse response)
        {
            using (var reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
            {
                response.Content = reader.ReadToEnd();
            }
        }
    }
}

namespace Hammock.Web
{
    public enum WebMethod
    {
        Get,
        Post
    }
}

namespace Hammock.Authentication.OAuth
{
    /// <summary>Which step of OAuth 1.0a: getting a request token, trading it for an access token, or calling the API with it.</summary>
    public enum OAuthType
    {
        RequestToken,
        AccessToken,
        ProtectedResource
    }

    public enum OAuthSignatureMethod
    {
        HmacSha1
    }

    public enum OAuthParameterHandling
    {
        HttpAuthorizationHeader
    }

    /// <summary>OAuth 1.0a credentials; signs each request with HMAC-SHA1 (TwitterAuthPage.GetTwitterToken, GetAccessToken).</summary>
    public class OAuthCredentials
    {
        public OAuthType Type { get; set; }
        public OAuthSignatureMethod SignatureMethod { get; set; }
        public OAuthParameterHandling ParameterHandling { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        public string Verifier { get; set; }
        public string CallbackUrl { get; set; }
        public string Version { get; set; }

        /// <summary>The "OAuth ..." header for a request to url (its query included) with the given form parameters.</summary>
        internal string GetAuthorizationHeader(string method, Uri url, IEnumerable<KeyValuePair<string, string>> formParameters)
        {
            string nonce = NewNonce();
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var oauth = new List<KeyValuePair<string, string>>();
            if (Type == OAuthType.RequestToken && !string.IsNullOrEmpty(CallbackUrl))
                oauth.Add(Pair("oauth_callback", CallbackUrl));
            oauth.Add(Pair("oauth_consumer_key", ConsumerKey ?? ""));
            oauth.Add(Pair("oauth_nonce", nonce));
            oauth.Add(Pair("oauth_signature_method", "HMAC-SHA1"));
            oauth.Add(Pair("oauth_timestamp", timestamp.ToString(CultureInfo.InvariantCulture)));
            if (Type != OAuthType.RequestToken && !string.IsNullOrEmpty(Token))
                oauth.Add(Pair("oauth_token", Token));
            if (Type == OAuthType.AccessToken && !string.IsNullOrEmpty(Verifier))
                oauth.Add(Pair("oauth_verifier", Verifier));
            oauth.Add(Pair("oauth_version", string.IsNullOrEmpty(Version) ? "1.0" : Version));

            // Signature base string: METHOD & base URL & the sorted, encoded parameters (query, form, oauth_*).
            var all = new List<KeyValuePair<string, string>>(oauth);
            all.AddRange(ParseQuery(url.Query));
            if (formParameters != null)
                all.AddRange(formParameters);
            var encoded = new List<string>();
            foreach (KeyValuePair<string, string> p in all)
                encoded.Add(Encode(p.Key) + "=" + Encode(p.Value));
            encoded.Sort(string.CompareOrdinal);
            string baseUrl = url.GetLeftPart(UriPartial.Path);
            string signatureBase = method.ToUpperInvariant() + "&" + Encode(baseUrl) + "&" + Encode(string.Join("&", encoded));

            string key = Encode(ConsumerSecret ?? "") + "&" + Encode(TokenSecret ?? "");
            string signature;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signatureBase)));
            }
            oauth.Add(Pair("oauth_signature", signature));

            var header = new StringBuilder("OAuth ");
            for (int i = 0; i < oauth.Count; i++)
            {
                if (i > 0)
                    header.Append(", ");
                header.Append(Encode(oauth[i].Key)).Append("=\"").Append(Encode(oauth[i].Value)).Append('"');
            }
            return header.ToString();
        }

        /// <summary>name=value&amp;... with RFC 3986 encoding, as sent in a query or form body.</summary>
        internal static string EncodeParameters(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in parameters)
            {
                if (sb.Length > 0)
                    sb.Append('&');
                sb.Append(Encode(p.Key)).Append('=').Append(Encode(p.Value));
            }
            return sb.ToString();
        }

        /// <summary>Percent-encoding of RFC 3986 on UTF-8: all but letters, digits and - . _ ~ (what OAuth 1.0a asks).</summary>
        private static string Encode(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        private static IEnumerable<KeyValuePair<string, string>> ParseQuery(string query)
        {
            var result = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(query))
                return result;
            foreach (string item in query.TrimStart('?').Split('&'))
            {
                if (item.Length == 0)
                    continue;
                int equals = item.IndexOf('=');
                string name = equals < 0 ? item : item.Substring(0, equals);
                string value = equals < 0 ? "" : item.Substring(equals + 1);
                result.Add(Pair(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' '))));
            }
            return result;
        }

        private static string NewNonce()
        {
            const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var chars = new char[16];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = letters[RandomNumberGenerator.GetInt32(letters.Length)];
            return new string(chars);
        }

        private static KeyValuePair<string, string> Pair(string name, string value)
        {
            return new KeyValuePair<string, string>(name, value);
        }
    }
}
