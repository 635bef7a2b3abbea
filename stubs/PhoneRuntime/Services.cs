// Stand-in of the Windows Phone SDK's device and OS services: launchers and choosers, store licence,
// device id, push notifications and network state (Microsoft.Phone.Tasks, .Marketplace, .Info, .Notification, .Net.NetworkInformation).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { OK, Cancel, None }
    public enum MarketplaceContentType { Applications, Music }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Exception Error { get; internal set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; internal set; }
        public string OriginalFileName { get; internal set; }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { }
    }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }
        public void Show() { }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() { }
    }

    public class PhotoChooserTask
    {
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public bool ShowCamera { get; set; }
        public event EventHandler<PhotoResult> Completed;
        public void Show() { }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The store stand-in: it answers trial (unpaid); only a test's own call may set it paid.</summary>
    public sealed class LicenseInformation
    {
        internal static bool Paid;

        public bool IsTrial()
        {
            return !Paid;
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = null;
            return false;
        }
    }
}

namespace Microsoft.Phone.Notification
{
    public class NotificationChannelUriEventArgs : EventArgs
    {
        public Uri ChannelUri { get; internal set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public IDictionary<string, string> Collection { get; internal set; }
    }

    public class HttpNotificationChannel : IDisposable
    {
        public HttpNotificationChannel(string channelName) { ChannelName = channelName; }

        public string ChannelName { get; private set; }
        public Uri ChannelUri { get; private set; }
        public bool IsShellTileBound { get; private set; }
        public bool IsShellToastBound { get; private set; }
        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;
        public event EventHandler<NotificationEventArgs> ShellToastNotificationReceived;

        public static HttpNotificationChannel Find(string channelName) { return null; }
        public void Open() { }
        public void Close() { }
        public void Dispose() { }
        public void BindToShellTile(Collection<Uri> baseUri) { IsShellTileBound = true; }
        public void BindToShellToast() { IsShellToastBound = true; }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable { get { return true; } }
    }
}

namespace System.Net
{
    /// <summary>Silverlight's HttpUtility, handing on to .NET's WebUtility.</summary>
    public static class HttpUtility
    {
        public static string UrlEncode(string url) { return WebUtility.UrlEncode(url); }
        public static string UrlDecode(string url) { return WebUtility.UrlDecode(url); }
        public static string HtmlDecode(string html) { return WebUtility.HtmlDecode(html); }
        public static string HtmlEncode(string html) { return WebUtility.HtmlEncode(html); }
    }
}
