// Replacement of the Facebook C# SDK (Facebook): the sign-in dialog and logout URLs, reading the token from the
// redirect, Graph API calls over HTTP (https://graph.facebook.com/...), and JSON objects read and written through
// System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

#pragma warning disable SYSLIB0014 // HttpWebRequest: what the app itself uses, with the same proxy settings

namespace Facebook
{
    /// <summary>Sign-in and logout URLs (FBHelper.ConnectMe, SettingPage.TestFB, SettingPage.Facebook_Click).</summary>
    public class FacebookOAuthClient
    {
        private const string DialogUrl = "https://www.facebook.com/dialog/oauth";
        private const string LogoutUrl = "https://www.facebook.com/logout.php";
        private const string DefaultRedirectUri = "https://www.facebook.com/connect/login_success.html";

        /// <summary>The OAuth dialog: client_id, redirect_uri (the desktop/phone success page when none is given), scope, then the given parameters.</summary>
        public static Uri GetLoginUrl(string appId, Uri redirectUri, string[] extendedPermissions, IDictionary<string, object> parameters)
        {
            var query = new List<KeyValuePair<string, object>>();
            query.Add(new KeyValuePair<string, object>("client_id", appId));
            query.Add(new KeyValuePair<string, object>("redirect_uri", redirectUri != null ? redirectUri.AbsoluteUri : DefaultRedirectUri));
            if (extendedPermissions != null && extendedPermissions.Length > 0)
                query.Add(new KeyValuePair<string, object>("scope", string.Join(",", extendedPermissions)));
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    query.RemoveAll(p => p.Key == parameter.Key);
                    query.Add(parameter);
                }
            }
            return new Uri(DialogUrl + "?" + FacebookClient.FormEncode(query));
        }

        /// <summary>Logout, coming back to the success page.</summary>
        public Uri GetLogoutUrl()
        {
            return new Uri(LogoutUrl + "?next=" + Uri.EscapeDataString(DefaultRedirectUri));
        }
    }

    /// <summary>What the sign-in dialog's redirect says (FBHelper.Browser_Navigated, SettingPage.Browser_Navigated).</summary>
    public class FacebookOAuthResult
    {
        private FacebookOAuthResult()
        {
        }

        public bool IsSuccess { get; private set; }
        public string AccessToken { get; private set; }

        /// <summary>True when the query or fragment of the URI carries an OAuth answer: access_token (success), or error / error_reason (refused).</summary>
        public static bool TryParse(Uri uri, out FacebookOAuthResult result)
        {
            result = null;
            if (uri == null || !uri.IsAbsoluteUri)
                return false;

            var values = new Dictionary<string, string>();
            ReadParameters(uri.Query, values);
            ReadParameters(uri.Fragment, values);

            string accessToken;
            if (values.TryGetValue("access_token", out accessToken) && !string.IsNullOrEmpty(accessToken))
            {
                result = new FacebookOAuthResult { IsSuccess = true, AccessToken = accessToken };
                return true;
            }
            if (values.ContainsKey("error") || values.ContainsKey("error_reason"))
            {
                // A refusal keeps no error details in this stub, while the SDK's
                // FacebookOAuthResult also exposes ErrorReason and ErrorDescription.
                result = new FacebookOAuthResult { IsSuccess = false };
                return true;
            }
            return false;
        }

        private static void ReadParameters(string part, Dictionary<string, string> values)
        {
            if (string.IsNullOrEmpty(part))
                return;
            if (part[0] == '?' || part[0] == '#')
                part = part.Substring(1);
            foreach (string pair in part.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                values[Decode(name)] = Decode(value);
            }
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }

    /// <summary>The result of a Graph API call (SettingPage: Error, GetResultData()["name"]).</summary>
    public class FacebookApiEventArgs : EventArgs
    {
        private readonly object result;

        internal FacebookApiEventArgs(Exception error, object result)
        {
            Error = error;
            this.result = result;
        }

        public Exception Error { get; private set; }

        /// <summary>The parsed JSON answer: a JsonObject for an object.</summary>
        public object GetResultData()
        {
            return result;
        }
    }

    /// <summary>Graph API calls with the signed-in user's token (SettingPage: GetAsync("/me"); FBHelper: PostAsync("me/feed", ...)).</summary>
    public class FacebookClient
    {
        private const string GraphUrl = "https://graph.facebook.com/";

        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }

        /// <summary>Raised, on a network thread, when GetAsync has its answer.</summary>
        public event EventHandler<FacebookApiEventArgs> GetCompleted;

        public void GetAsync(string path)
        {
            Task.Run(async () =>
            {
                FacebookApiEventArgs args = await CallAsync("GET", path, null);
                EventHandler<FacebookApiEventArgs> handler = GetCompleted;
                if (handler != null)
                    handler(this, args);
            });
        }

        /// <summary>Posts the parameters (null values left out) with the token; nobody reads the answer.</summary>
        public void PostAsync(string path, IDictionary<string, object> parameters)
        {
            Task.Run(() => CallAsync("POST", path, parameters));
        }

        private async Task<FacebookApiEventArgs> CallAsync(string method, string path, IDictionary<string, object> parameters)
        {
            try
            {
                var fields = new List<KeyValuePair<string, object>>();
                if (parameters != null)
                    fields.AddRange(parameters);
                if (!string.IsNullOrEmpty(AccessToken))
                    fields.Add(new KeyValuePair<string, object>("access_token", AccessToken));
                string form = FormEncode(fields);

                string url = GraphUrl + (path ?? "").TrimStart('/');
                if (method == "GET" && form.Length > 0)
                    url += (url.Contains("?") ? "&" : "?") + form;

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                if (method == "POST")
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] body = Encoding.UTF8.GetBytes(form);
                    using (Stream stream = await request.GetRequestStreamAsync())
                    {
                        await stream.WriteAsync(body, 0, body.Length);
                    }
                }

                string text;
                using (WebResponse response = await request.GetResponseAsync())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    text = await reader.ReadToEndAsync();
                }
                return new FacebookApiEventArgs(null, JsonSerializer.Current.DeserializeObject(text));
            }
            catch (Exception ex)
            {
                return new FacebookApiEventArgs(ex, null);
            }
        }

        internal static string FormEncode(IEnumerable<KeyValuePair<string, object>> fields)
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> field in fields)
            {
                if (field.Value == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append('&');
                sb.Append(Uri.EscapeDataString(field.Key));
                sb.Append('=');
                sb.Append(Uri.EscapeDataString(Convert.ToString(field.Value, CultureInfo.InvariantCulture)));
            }
            return sb.ToString();
        }
    }

    /// <summary>A JSON object: read from Trakt's shouts (EpisodeViewModel), built for Trakt's posts (TraktAccess: Add, ToString).</summary>
    public class JsonObject : Dictionary<string, object>
    {
        /// <summary>The object as JSON text.</summary>
        public override string ToString()
        {
            var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    JsonSerializer.Write(writer, this);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    /// <summary>JSON text to objects (EpisodeViewModel: Current.DeserializeObject): objects become JsonObject, arrays
    /// List&lt;object&gt;, whole numbers long, other numbers double, then string, bool, null.</summary>
    public class JsonSerializer
    {
        private static readonly JsonSerializer current = new JsonSerializer();

        public static JsonSerializer Current
        {
            get { return current; }
        }

        public object DeserializeObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj[property.Name] = ToObject(property.Value);
                    return obj;
                case JsonValueKind.Array:
                    // Arrays come out as a plain List<object> in this stub, where the SDK gives
                    // its JsonArray, a subclass of List<object>.
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        internal static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null)
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in dictionary)
                {
                    writer.WritePropertyName(pair.Key);
                    Write(writer, pair.Value);
                }
                writer.WriteEndObject();
                return;
            }
            if (!(value is string) && value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                    Write(writer, item);
                writer.WriteEndArray();
                return;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    writer.WriteBooleanValue((bool)value);
                    break;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                    writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case TypeCode.UInt64:
                    writer.WriteNumberValue(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                    writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case TypeCode.Decimal:
                    writer.WriteNumberValue((decimal)value);
                    break;
                default:
                    writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }
    }
}
