using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection.Emit;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using TVShow.ViewModels;

namespace TVShow.Tests
{
    /// <summary>What the tests share: the web services stand-in, started once in-process as the phone's proxy; the app launched on a
    /// new model; a show added the way the search page adds it.</summary>
    internal static class Phone
    {
        private static WebServices.ServiceHost services;

        public static WebServices.ServiceHost Services
        {
            get
            {
                // Started once per process and shared by every test; the proxy port is read back
                // from the host.
                if (services == null)
                {
                    services = WebServices.ServiceHost.Start(0, Environment.GetEnvironmentVariable("SSL_CERT_FILE"));
                    var proxy = new WebProxy("http://127.0.0.1:" + services.Port);
                    // Both request paths the app uses, WebRequest and HttpClient, are routed to
                    // the services.
                    WebRequest.DefaultWebProxy = proxy;
                    HttpClient.DefaultProxy = proxy;
                }
                return services;
            }
        }

        /// <summary>Launches the app with no show and runs it until its main page is idle.</summary>
        public static MainViewModel Launch()
        {
            // Reading Services sets the proxy before the app makes its first request.
            Services.ToString();
            // The model is static and outlives each test, so shows left by earlier tests are
            // dropped first.
            ViewModelLocator.MainStatic.MyTVShows.Clear();
            PhoneHost.Launch(typeof(App).Assembly);
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));
            return ViewModelLocator.MainStatic;
        }

        /// <summary>Adds the show as SearchTvShow.SearchButton_Click does (FromId, Update, GetDiffusionsDate) and waits for the replies.</summary>
        public static Models.TVShow AddShow(string id, string title)
        {
            Models.TVShow show = Models.TVShow.FromId(id, title, r => r.Update(() =>
                ViewModelLocator.MainStatic.GetDiffusionsDate(new List<Models.TVShow> { r })));
            ViewModelLocator.MainStatic.AddTVShow(show);
            // First the show's episode list, which the air-time request needs.
            Until(() => show.Episodes.Count > 0);
            // then the air times (getdiffusions) of its episodes from yesterday on, read on a network thread
            Until(() => show.Episodes.Any(e => e.RightDiffusion) || show.Episodes.All(e => e.Diffusion < DateTime.Today.AddDays(-1)));
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(20));
            return show;
        }

        /// <summary>Runs the app until the condition holds (replies read on network threads may come after it went idle), 10 s at most.</summary>
        public static void Until(Func<bool> condition)
        {
            // 100 tries of 100 ms. A condition that never holds returns without failing; the
            // caller's assertion reports it.
            for (int i = 0; i < 100 && !condition(); i++)
                PhoneHost.Wait(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>Runs one shell command and the app until idle; returns what the command answered.</summary>
        public static string Do(string line)
        {
            string answer = PhoneHost.Execute(line);
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(20));
            return answer;
        }

        /// <summary>Sets the store stand-in paid or not and runs AppVersion's static constructor again: TypeInitializer.Invoke
        /// does not run it a second time on this runtime, so it is called from emitted code.</summary>
        public static void SetStore(bool paid)
        {
            LicenseInformation.SetPaidForTests(paid);
            // The last argument skips visibility checks, which calling the private type
            // initializer needs.
            var rerun = new DynamicMethod("RerunAppVersion", null, Type.EmptyTypes, typeof(AppVersion).Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(AppVersion).TypeInitializer);
            il.Emit(OpCodes.Ret);
            // The initializer reads the license just set, so AppVersion reflects the paid state.
            rerun.Invoke(null, null);
        }
    }
}
