// Part of the web services stand-in for TVShow: Twitter (OAuth 1.0a sign-in, the old search API v1 search.json,
// 1/statuses/update.json) and Facebook (dialog/oauth, login.php, logout.php, the Graph API's me and me/feed). Plain
// stand-ins: any signed request is accepted, and what is posted joins what is served.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace WebServices
{
    internal sealed partial class Handlers
    {
        private const string ScreenName = "tvshow_viewer", TwitterUserId = "40401", FacebookId = "100004", FacebookName = "Sam Viewer";
        private readonly Dictionary<string, string> callbacks = new Dictionary<string, string>();
        private readonly Dictionary<string, string> verifiers = new Dictionary<string, string>();
        private readonly List<Tweet> posted = new List<Tweet>();
        private readonly List<Dictionary<string, string>> wall = new List<Dictionary<string, string>>();
        private bool facebookSignedIn;

        private static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
        }

        /// <summary>OAuth parameters: from the Authorization header, else the query or the form.</summary>
        private static string OAuth(Request r, string name)
        {
            Match m = Regex.Match(r.Header("Authorization") ?? "", name + "=\"([^\"]*)\"");
            return m.Success ? Uri.UnescapeDataString(m.Groups[1].Value) : r[name];
        }

        private Response Twitter(Request r)
        {
            string p = r.Path;
            if (p == "/oauth/request_token")
            {
                string token = NewToken();
                lock (gate)
                {
                    callbacks[token] = OAuth(r, "oauth_callback") ?? "oob";
                }
                return Response.Text("oauth_token=" + token + "&oauth_token_secret=" + NewToken() + "&oauth_callback_confirmed=true");
            }
            if (p == "/oauth/authorize" || p == "/oauth/authenticate")
            {
                string token = r["oauth_token"], callback, verifier = NewToken();
                lock (gate)
                {
                    if (token == null || !callbacks.TryGetValue(token, out callback))
                    {
                        return Response.Html("<html><body><h2>This page is no longer valid.</h2><p>The request token is invalid or expired.</p></body></html>");
                    }
                    // The verifier is granted at once with no user step, whereas Twitter first
                    // shows a sign-in and approval page before it issues one.
                    verifiers[token] = verifier;
                }
                if (callback == "oob")
                {
                    return Response.Html("<html><body><p>You have allowed TVShow to use your account.</p><p>PIN: <code id=\"oauth_pin\">" + verifier + "</code></p></body></html>");
                }
                string location = callback + (callback.Contains('?') ? "&" : "?") + "oauth_token=" + token + "&oauth_verifier=" + verifier;
                return Response.Redirect(location, "<html><body><p>Redirecting you back to the application.</p><a href=\"" + Enc(location) + "\">Click to return to TVShow</a></body></html>");
            }
            if (p == "/oauth/access_token")
            {
                string token = OAuth(r, "oauth_token"), verifier = OAuth(r, "oauth_verifier"), expected;
                lock (gate)
                {
                    if (token == null || !verifiers.TryGetValue(token, out expected) || expected != verifier)
                    {
                        return Response.Text("Invalid / expired Token", 401);
                    }
                    verifiers.Remove(token);
                    callbacks.Remove(token);
                }
                return Response.Text("oauth_token=" + TwitterUserId + "-" + NewToken() + "&oauth_token_secret=" + NewToken() + "&user_id=" + TwitterUserId + "&screen_name=" + ScreenName);
            }
            if (p == "/1/statuses/update.json" || p == "/1.1/statuses/update.json")
            {
                string status = r["status"];
                if (string.IsNullOrEmpty(OAuth(r, "oauth_token")))
                {
                    return Response.Json(new { errors = new[] { new { message = "Could not authenticate you", code = 32 } } }, 401);
                }
                // A status identical to one already posted is accepted again here, unlike Twitter,
                // which rejects a duplicate status with error 187.
                if (string.IsNullOrWhiteSpace(status) || status.Length > 140)
                {
                    return Response.Json(new { errors = new[] { new { message = "Status is missing or over 140 characters", code = 186 } } }, 403);
                }
                var t = new Tweet { User = ScreenName, Name = "Sam Viewer", Text = status, Posted = DateTime.Now };
                lock (gate)
                {
                    t.Id = 100000 + posted.Count;
                    posted.Add(t);
                }
                return Response.Json(new { id = t.Id, id_str = t.Id.ToString(), text = t.Text, created_at = t.Posted.ToUniversalTime().ToString("ddd MMM dd HH:mm:ss +0000 yyyy", inv), user = new { id_str = TwitterUserId, screen_name = ScreenName, name = t.Name } });
            }
            if (p == "/search.json")
            {
                return Search(r);
            }
            return NotFound(r);
        }

        /// <summary>Twitter's search API v1: every word of q in the tweet, newest first, paged by page/rpp, since_id and max_id.</summary>
        private Response Search(Request r)
        {
            string q = r["q"] ?? "";
            int page = Math.Max(1, ParseInt(r["page"], 1)), rpp = Math.Min(100, Math.Max(1, ParseInt(r["rpp"], 15)));
            long sinceId = ParseLong(r["since_id"], 0), maxId = ParseLong(r["max_id"], long.MaxValue);
            DateTime now = DateTime.Now;
            var all = data.Tweets.OrderByDescending(t => t.Hours).Select((t, i) => new Tweet { User = t.User, Name = t.Name, Text = t.Text, Id = 1000 + i, Posted = now.AddHours(-t.Hours) }).ToList();
            lock (gate)
            {
                all.AddRange(posted);
            }
            var matching = all.Where(t => Data.Matches(t.Text, q) && t.Id > sinceId && t.Id <= maxId).OrderByDescending(t => t.Id).ToList();
            var results = matching.Skip((page - 1) * rpp).Take(rpp).Select(t => new
            {
                created_at = t.Posted.ToUniversalTime().ToString("ddd, dd MMM yyyy HH:mm:ss +0000", inv),
                from_user = t.User,
                from_user_id = 5000 + t.User.Sum(c => c),
                from_user_id_str = (5000 + t.User.Sum(c => c)).ToString(),
                from_user_name = t.Name,
                id = t.Id,
                id_str = t.Id.ToString(),
                iso_language_code = "en",
                metadata = new { result_type = "recent" },
                profile_image_url = "http://a0.twimg.com/profile_images/" + t.User + "/avatar_normal.png",
                source = "&lt;a href=&quot;http://twitter.com/&quot;&gt;web&lt;/a&gt;",
                text = t.Text,
                to_user = (string)null
            }).ToList();
            long top = matching.Count > 0 ? matching[0].Id : sinceId;
            string eq = Uri.EscapeDataString(q);
            // The completed_in value is fixed, whereas Twitter reported the time the search
            // actually took.
            var answer = new Dictionary<string, object>
            {
                { "completed_in", 0.012 }, { "max_id", top }, { "max_id_str", top.ToString() }, { "page", page }, { "query", eq },
                { "refresh_url", "?since_id=" + top + "&q=" + eq }, { "results", results }, { "results_per_page", rpp },
                { "since_id", sinceId }, { "since_id_str", sinceId.ToString() }
            };
            if (matching.Count > page * rpp)
            {
                answer["next_page"] = "?page=" + (page + 1) + "&max_id=" + (maxId == long.MaxValue ? top : maxId) + "&q=" + eq + "&rpp=" + rpp;
            }
            return Response.Json(answer);
        }

        private static int ParseInt(string s, int otherwise)
        {
            int v;
            return int.TryParse(s, out v) ? v : otherwise;
        }

        private static long ParseLong(string s, long otherwise)
        {
            long v;
            return long.TryParse(s, out v) ? v : otherwise;
        }

        // ---- Facebook: a dialog that asks to publish stands for the person signing in; one that only reads passes when signed in.

        private Response Facebook(Request r)
        {
            string p = r.Path.TrimEnd('/');
            if (r.Host == "graph.facebook.com")
            {
                return Graph(r, p);
            }
            if (p == "/dialog/oauth" || p == "/dialog/oauth/authorize")
            {
                string redirect = r["redirect_uri"] ?? "https://www.facebook.com/connect/login_success.html";
                bool publish = (r["scope"] ?? "").Contains("publish");
                lock (gate)
                {
                    facebookSignedIn |= publish;
                    if (!facebookSignedIn)
                    {
                        return Response.Redirect("https://www.facebook.com/login.php?api_key=" + Uri.EscapeDataString(r["client_id"] ?? "") + "&next=" + Uri.EscapeDataString(r.Url));
                    }
                }
                string token = "AAAB" + NewToken();
                // A missing response_type yields a token in the URL fragment, whereas Facebook's
                // dialog defaults to the code flow; the code given below is also the token itself,
                // not a code that must be exchanged at the token endpoint.
                if ((r["response_type"] ?? "token").Contains("token"))
                {
                    return Response.Redirect(redirect + "#access_token=" + token + "&expires_in=5183999");
                }
                return Response.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + "code=" + token);
            }
            if (p == "/logout.php")
            {
                lock (gate)
                {
                    facebookSignedIn = false;
                }
                string next = r["next"];
                return string.IsNullOrEmpty(next) ? Response.Html("<html><body><p>You are logged out.</p></body></html>") : Response.Redirect(next);
            }
            if (p == "/login.php")
            {
                return Response.Html("<html><body><form method=\"post\" action=\"/login.php\"><p>Log in to use your Facebook account with TVShow.</p><input name=\"email\" /><input name=\"pass\" type=\"password\" /><input type=\"submit\" value=\"Log In\" /></form></body></html>");
            }
            return Response.Html("<html><body><p>Success</p></body></html>");
        }

        private Response Graph(Request r, string p)
        {
            if (string.IsNullOrEmpty(r["access_token"]) && !(r.Header("Authorization") ?? "").StartsWith("OAuth", StringComparison.OrdinalIgnoreCase))
            {
                return Response.Json(new { error = new { message = "An active access token must be used to query information about the current user.", type = "OAuthException", code = 2500 } }, 400);
            }
            if (p == "/me")
            {
                return Response.Json(new { id = FacebookId, name = FacebookName, first_name = "Sam", last_name = "Viewer", link = "http://www.facebook.com/sam.viewer" });
            }
            if (p == "/me/feed")
            {
                lock (gate)
                {
                    if (r.Method == "POST")
                    {
                        var post = r.Form.Where(kv => kv.Key != "access_token").ToDictionary(kv => kv.Key, kv => kv.Value);
                        post["id"] = FacebookId + "_" + (wall.Count + 1);
                        post["created_time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+0000");
                        wall.Add(post);
                        return Response.Json(new { id = post["id"] });
                    }
                    return Response.Json(new { data = wall.AsEnumerable().Reverse().ToList() });
                }
            }
            return Response.Json(new { error = new { message = "Unknown path components: " + p, type = "OAuthException" } }, 400);
        }
    }
}
