// Part of the web services stand-in for TVShow: the HTTP proxy the app reaches (absolute-URI requests, CONNECT then TLS with
// certificates of its own authority), HTTP/1.1 reading and writing, and the hand-over to Handlers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace WebServices
{
    public sealed class ServiceHost : IDisposable
    {
        private static readonly object caLock = new object();
        private static X509Certificate2 authority;
        private static RSA leafKey;
        private static readonly ConcurrentDictionary<string, X509Certificate2> certificates = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        private readonly TcpListener listener;
        private readonly Handlers handlers = new Handlers();
        private readonly ConcurrentDictionary<TcpClient, bool> clients = new ConcurrentDictionary<TcpClient, bool>();
        private volatile bool stopped;

        public int Port { get; private set; }
        public string CaPemPath { get; private set; }
        /// <summary>What r.php last recorded for each device (its query string); unregister.php removes it.</summary>
        public IDictionary<string, string> Registrations { get { return handlers.RegistrationsCopy(); } }
        internal Action<string> Log { get; set; }

        private ServiceHost(TcpListener listener, string caPemPath)
        {
            this.listener = listener;
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            CaPemPath = caPemPath;
        }

        /// <summary>Starts the stand-in on 127.0.0.1 (port 0: a free port) and writes its authority's certificate (PEM) to caPemPath.</summary>
        public static ServiceHost Start(int port = 0, string caPemPath = null)
        {
            X509Certificate2 ca = Authority();
            caPemPath = Path.GetFullPath(caPemPath ?? Path.Combine(Path.GetTempPath(), "tvshow-ca-" + Environment.ProcessId + ".pem"));
            Directory.CreateDirectory(Path.GetDirectoryName(caPemPath));
            File.WriteAllText(caPemPath, ca.ExportCertificatePem() + "\n");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var host = new ServiceHost(listener, caPemPath);
            Task.Run(host.AcceptLoop);
            return host;
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            foreach (TcpClient c in clients.Keys)
            {
                c.Dispose();
            }
        }

        private async Task AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    if (stopped)
                    {
                        return;
                    }
                    await Task.Delay(10);
                    continue;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            clients[client] = true;
            Stream stream = client.GetStream();
            string scheme = "http", tunnelHost = null;
            try
            {
                while (!stopped)
                {
                    Request req = await Request.Read(stream, scheme, tunnelHost);
                    if (req == null)
                    {
                        break;
                    }
                    if (req.Method == "CONNECT")
                    {
                        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
                        tunnelHost = req.Host;
                        var ssl = new SslStream(stream, false);
                        // Each tunnelled host is shown a certificate signed by this process's own
                        // authority, not by a public one. The app accepts it only when it trusts
                        // the PEM at CaPemPath.
                        await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = CertificateFor(tunnelHost) });
                        stream = ssl;
                        scheme = "https";
                        continue;
                    }
                    Response resp;
                    try
                    {
                        resp = handlers.Handle(req);
                    }
                    catch (Exception e)
                    {
                        resp = Response.Text(e.Message, 500);
                    }
                    Log?.Invoke(req.Method + " " + req.Url + " -> " + resp.Status);
                    bool close = string.Equals(req.Header("Connection"), "close", StringComparison.OrdinalIgnoreCase);
                    await resp.WriteTo(stream, req.Method == "HEAD", close);
                    if (close)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // the other side went away
            }
            finally
            {
                clients.TryRemove(client, out _);
                stream.Dispose();
                client.Dispose();
            }
        }

        private static X509Certificate2 Authority()
        {
            lock (caLock)
            {
                if (authority == null)
                {
                    RSA key = RSA.Create(2048);
                    var req = new CertificateRequest("CN=TVShow web services stand-in CA, O=TVShow stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                    req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                    req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
                    DateTimeOffset now = DateTimeOffset.UtcNow;
                    authority = req.CreateSelfSigned(now.AddDays(-2), now.AddYears(5));
                    leafKey = RSA.Create(2048);
                }
                return authority;
            }
        }

        /// <summary>A certificate for host signed by the authority, made on first use and kept.</summary>
        private static X509Certificate2 CertificateFor(string host)
        {
            return certificates.GetOrAdd(host, h =>
            {
                X509Certificate2 ca = Authority();
                var req = new CertificateRequest("CN=" + h, leafKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
                var san = new SubjectAlternativeNameBuilder();
                IPAddress ip;
                if (IPAddress.TryParse(h, out ip))
                {
                    san.AddIpAddress(ip);
                }
                else
                {
                    san.AddDnsName(h);
                }
                req.CertificateExtensions.Add(san.Build());
                byte[] serial = RandomNumberGenerator.GetBytes(12);
                serial[0] &= 0x7f;
                using (X509Certificate2 cert = req.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), ca.NotAfter.ToUniversalTime().AddDays(-1), serial))
                {
                    return X509CertificateLoader.LoadPkcs12(cert.CopyWithPrivateKey(leafKey).Export(X509ContentType.Pkcs12), null);
                }
            });
        }
    }

    /// <summary>One HTTP request: absolute-URI (proxy) or origin-form (inside a tunnel, or direct) with its Host.</summary>
    internal sealed class Request
    {
        public string Method;
        public string Scheme;
        public string Host;
        public string Path;
        public string QueryString = "";
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public byte[] Body = new byte[0];

        public string Url { get { return Scheme + "://" + Host + Path + (QueryString.Length > 0 ? "?" + QueryString : ""); } }
        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        /// <summary>A parameter from the query, else from the form body; null when absent.</summary>
        public string this[string name]
        {
            get
            {
                string v;
                return Query.TryGetValue(name, out v) || Form.TryGetValue(name, out v) ? v : null;
            }
        }

        public string Header(string name)
        {
            string v;
            return Headers.TryGetValue(name, out v) ? v : null;
        }

        public static Dictionary<string, string> ParseForm(string s)
        {
            var d = new Dictionary<string, string>();
            foreach (string pair in (s ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                d[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return d;
        }

        public static async Task<Request> Read(Stream s, string scheme, string tunnelHost)
        {
            string line;
            do
            {
                line = await ReadLine(s);
                if (line == null)
                {
                    return null;
                }
            }
            while (line.Length == 0);
            string[] parts = line.Split(' ');
            if (parts.Length < 3)
            {
                throw new InvalidDataException("bad request line: " + line);
            }
            var r = new Request { Method = parts[0].ToUpperInvariant(), Scheme = scheme, Host = tunnelHost };
            while (!string.IsNullOrEmpty(line = await ReadLine(s)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    r.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            string target = parts[1];
            if (r.Method == "CONNECT")
            {
                r.Host = target.Split(':')[0];
                r.Path = "";
                return r;
            }
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var uri = new Uri(target);
                r.Scheme = uri.Scheme;
                r.Host = uri.Host;
                target = uri.PathAndQuery;
            }
            else if (r.Host == null)
            {
                r.Host = (r.Header("Host") ?? "localhost").Split(':')[0];
            }
            int q = target.IndexOf('?');
            r.Path = q < 0 ? target : target.Substring(0, q);
            r.QueryString = q < 0 ? "" : target.Substring(q + 1);
            r.Query = ParseForm(r.QueryString);
            if (string.Equals(r.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
            {
                await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
            }
            r.Body = await ReadBody(s, r);
            if ((r.Header("Content-Type") ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) || (r.Body.Length > 0 && r.BodyText.Contains('=') && !r.BodyText.TrimStart().StartsWith("{")))
            {
                r.Form = ParseForm(r.BodyText);
            }
            return r;
        }

        private static async Task<byte[]> ReadBody(Stream s, Request r)
        {
            var body = new MemoryStream();
            if ((r.Header("Transfer-Encoding") ?? "").IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                int size;
                while ((size = Convert.ToInt32((await ReadLine(s) ?? "0").Split(';')[0].Trim(), 16)) > 0)
                {
                    await Copy(s, body, size);
                    await ReadLine(s);
                }
                while (!string.IsNullOrEmpty(await ReadLine(s)))
                {
                }
            }
            else
            {
                await Copy(s, body, int.Parse(r.Header("Content-Length") ?? "0"));
            }
            return body.ToArray();
        }

        private static async Task Copy(Stream s, Stream to, int count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int n = await s.ReadAsync(buffer, 0, Math.Min(count, buffer.Length));
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                to.Write(buffer, 0, n);
                count -= n;
            }
        }

        private static async Task<string> ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            var one = new byte[1];
            while (true)
            {
                if (await s.ReadAsync(one, 0, 1) == 0)
                {
                    return bytes.Count == 0 ? null : Encoding.Latin1.GetString(bytes.ToArray());
                }
                if (one[0] == '\n')
                {
                    return Encoding.Latin1.GetString(bytes.ToArray()).TrimEnd('\r');
                }
                bytes.Add(one[0]);
            }
        }
    }

    /// <summary>One HTTP answer, always sent with its Content-Length.</summary>
    internal sealed class Response
    {
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body = new byte[0];
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

        public static Response Text(string text, int status = 200, string type = "text/plain; charset=utf-8")
        {
            return new Response { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Response Html(string html, Encoding enc = null)
        {
            enc = enc ?? Encoding.UTF8;
            return new Response { ContentType = "text/html; charset=" + enc.WebName, Body = enc.GetBytes(html) };
        }

        public static Response Xml(XElement root, string type = "text/xml; charset=utf-8")
        {
            return Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root.ToString(), 200, type);
        }

        public static Response Json(object value, int status = 200)
        {
            return Text(JsonSerializer.Serialize(value, jsonOptions), status, "application/json; charset=utf-8");
        }

        public static Response Bytes(byte[] body, string type)
        {
            return new Response { ContentType = type, Body = body };
        }

        public static Response Redirect(string location, string html = null)
        {
            Response r = Html(html ?? "<html><body><a href=\"" + WebUtility.HtmlEncode(location) + "\">continue</a></body></html>");
            r.Status = 302;
            r.Headers.Add(new KeyValuePair<string, string>("Location", location));
            return r;
        }

        public async Task WriteTo(Stream s, bool head, bool close)
        {
            var sb = new StringBuilder();
            // Statuses other than 200, 302, 400, 401 and 404 (such as 403 and 500) go out with the
            // reason phrase "Error", not the standard one. HTTP clients act on the number alone.
            string reason = Status == 200 ? "OK" : Status == 302 ? "Found" : Status == 400 ? "Bad Request" : Status == 401 ? "Unauthorized" : Status == 404 ? "Not Found" : "Error";
            sb.Append("HTTP/1.1 ").Append(Status).Append(' ').Append(reason).Append("\r\n");
            sb.Append("Date: ").Append(DateTime.UtcNow.ToString("r")).Append("\r\n");
            sb.Append("Content-Type: ").Append(ContentType).Append("\r\n");
            sb.Append("Content-Length: ").Append(Body.Length).Append("\r\n");
            foreach (KeyValuePair<string, string> h in Headers)
            {
                sb.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
            }
            sb.Append(close ? "Connection: close\r\n\r\n" : "\r\n");
            await s.WriteAsync(Encoding.UTF8.GetBytes(sb.ToString()));
            if (!head)
            {
                await s.WriteAsync(Body);
            }
            await s.FlushAsync();
        }
    }
}
