// Part of the web services stand-in for TVShow: the command line. dotnet run --project stubs/WebServices -- --port 8888 --ca /tmp/tvshow-ca.pem
// runs the stand-in until killed (Ctrl+C), printing the port it listens on and each request.
using System;
using System.IO;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8888;
            string ca = Path.Combine(Path.GetTempPath(), "tvshow-ca.pem");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--ca")
                {
                    ca = args[i + 1];
                }
                else
                {
                    Console.Error.WriteLine("usage: WebServices [--port PORT] [--ca CA.pem]");
                    return 2;
                }
            }
            using (ServiceHost host = ServiceHost.Start(port, ca))
            {
                host.Log = line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + line);
                Console.WriteLine("TVShow web services stand-in listening on 127.0.0.1:" + host.Port);
                Console.WriteLine("certificate authority: " + host.CaPemPath);
                Console.WriteLine("point the phone at it: http_proxy=http://127.0.0.1:" + host.Port + " https_proxy=http://127.0.0.1:" + host.Port + " SSL_CERT_FILE=" + host.CaPemPath);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
            return 0;
        }
    }
}
