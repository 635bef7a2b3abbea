// Replacement of the Microsoft Advertising SDK for Windows Phone (Microsoft.Advertising.Mobile.UI): the AdControl the
// trial pages add for en-US (MainPage, TvShowPage, EpisodePage). A plain control: no ad is fetched or shown.
using System.Windows.Controls;

namespace Microsoft.Advertising.Mobile.UI
{
    public class AdControl : Control
    {
        public AdControl(string applicationId, string adUnitId, bool isAutoRefreshEnabled)
        {
            Set(applicationId, "ApplicationId");
            Set(adUnitId, "AdUnitId");
            Set(isAutoRefreshEnabled, "IsAutoRefreshEnabled");
        }

        /// <summary>Kept only: the real control collapses itself while it has no ad.</summary>
        public bool IsAutoCollapseEnabled { get { return Get(false); } set { Set(value); } }
    }
}
