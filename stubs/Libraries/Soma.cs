// Replacement of the Smaato SOMA ad SDK for Windows Phone (SOMAWP7): SomaAd keeps its settings and, asked for an ad,
// raises NewAdAvailable on the UI thread with a made-up image ad built from those settings. No ad server is called.
using System;
using System.Globalization;
using System.Windows;

namespace SOMAWP7
{
    /// <summary>The ad source of the Ads control (TVShow.Ads).</summary>
    public class SomaAd
    {
        public delegate void OnNewAdAvailable(object sender, EventArgs e);

        private const string AdServer = "http://soma.smaato.example/";

        public event OnNewAdAvailable NewAdAvailable;

        public int AdInterval { get; set; }
        public int Adspace { get; set; }
        public int Pub { get; set; }
        public string AdType { get; set; }
        public int Age { get; set; }
        public string Kws { get; set; }

        /// <summary>"success" once an ad came ("error" is what a failed request would say).</summary>
        public string Status { get; private set; }
        public string ContentType { get; private set; }
        public string AdImageUri { get; private set; }

        /// <summary>Where a tap on the ad goes.</summary>
        public string Uri { get; private set; }

        /// <summary>Makes the ad from the settings (keywords first) and raises NewAdAvailable through the dispatcher.</summary>
        public void GetAd()
        {
            string query = string.Format(CultureInfo.InvariantCulture, "kws={0}&pub={1}&adspace={2}&age={3}",
                System.Uri.EscapeDataString(Kws ?? ""), Pub, Adspace, Age);
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                Status = "success";
                ContentType = "image/png";
                AdImageUri = AdServer + "ad.png?" + query;
                Uri = AdServer + "click?" + query;
                OnNewAdAvailable handler = NewAdAvailable;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            });
        }
    }
}
