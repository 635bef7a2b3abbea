// Stand-in of the Windows Phone SDK's device and OS services: launchers and choosers, store licence,
// device id and push notifications (Microsoft.Phone.Tasks, .Marketplace, .Info, .Notification).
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
        /// <summary>
        /// Only logs the request. The real task opens the phone's e-mail compose screen.
        /// </summary>
        public void Show() { Microsoft.Phone.Shell.PhoneHost.Log("email compose: to=" + To + " subject=" + Subject + " body=" + Body); }
    }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public string ContentIdentifier { get; set; }
        public void Show() { Microsoft.Phone.Shell.PhoneHost.Log("marketplace detail: " + ContentType + " " + ContentIdentifier); }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() { Microsoft.Phone.Shell.PhoneHost.Log("web browser task: " + URL); }
    }

    public class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        /// <summary>Returns the photo the host set (photo PATH) through Completed, or Cancel when none.</summary>
        public void Show()
        {
            string path = Microsoft.Phone.Shell.PhoneHost.TakePhoto();
            Microsoft.Phone.Shell.PhoneHost.Log("photo chooser: " + (path ?? "cancelled"));
            System.Windows.Threading.Dispatcher.Main.BeginInvoke(() =>
            {
                PhotoResult result;
                try
                {
                    result = path == null
                        ? new PhotoResult { TaskResult = TaskResult.Cancel }
                        : new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = File.OpenRead(path), OriginalFileName = path };
                }
                catch (Exception ex)
                {
                    result = new PhotoResult { TaskResult = TaskResult.Cancel, Error = ex };
                }
                if (Completed != null)
                    Completed(this, result);
            });
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The store stand-in: it answers trial (unpaid); only a test's own call may set it paid.</summary>
    public sealed class LicenseInformation
    {
        internal static bool Paid;

        /// <summary>For tests only: the one way to make the store answer paid.</summary>
        public static void SetPaidForTests(bool paid)
        {
            Paid = paid;
        }

        /// <summary>
        /// Answers only from the static flag that SetPaidForTests sets, so it is trial until a test
        /// says otherwise. The real class asks the store's licence for the installed app.
        /// SetPaidForTests has no counterpart there.
        /// </summary>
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
        private static byte[] deviceId;

        /// <summary>DeviceUniqueId: 20 bytes made once per phone (a random id kept under XDG_DATA_HOME/TVShowPhone).</summary>
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = null;
            // Only DeviceUniqueId is known here; any other property name gives false. The real
            // class also answers names such as DeviceManufacturer and DeviceName.
            if (propertyName != "DeviceUniqueId")
                return false;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TVShowPhone");
            string file = Path.Combine(folder, "deviceid");
            lock (typeof(DeviceExtendedProperties))
            {
                Guid guid;
                if (!File.Exists(file) || !Guid.TryParse(File.ReadAllText(file).Trim(), out guid))
                {
                    guid = Guid.NewGuid();
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, guid.ToString());
                }
                deviceId = System.Security.Cryptography.SHA1.HashData(guid.ToByteArray());
            }
            propertyValue = deviceId.Clone();
            return true;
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

        private static readonly Dictionary<string, HttpNotificationChannel> opened = new Dictionary<string, HttpNotificationChannel>();

        /// <summary>The channel of that name opened in this process, or null.</summary>
        public static HttpNotificationChannel Find(string channelName)
        {
            lock (opened)
            {
                HttpNotificationChannel channel;
                return opened.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        /// <summary>Opens the channel: a made-up push URI, told through ChannelUriUpdated on the UI thread.</summary>
        public void Open()
        {
            lock (opened)
            {
                opened[ChannelName] = this;
            }
            // No push service is contacted. The URI is invented and never receives anything;
            // toasts reach a channel only through DeliverToast.
            ChannelUri = new Uri("http://push.example/" + Guid.NewGuid().ToString("N"));
            var uri = ChannelUri;
            System.Windows.Threading.Dispatcher.Main.BeginInvoke(() =>
            {
                if (ChannelUriUpdated != null)
                    ChannelUriUpdated(this, new NotificationChannelUriEventArgs { ChannelUri = uri });
            });
        }

        /// <summary>The push service hands a toast to each open channel bound to toasts: ShellToastNotificationReceived.</summary>
        internal static void DeliverToast(IDictionary<string, string> collection)
        {
            var bound = new List<HttpNotificationChannel>();
            lock (opened)
            {
                foreach (var channel in opened.Values)
                {
                    if (channel.IsShellToastBound)
                        bound.Add(channel);
                }
            }
            foreach (var channel in bound)
            {
                if (channel.ShellToastNotificationReceived != null)
                    channel.ShellToastNotificationReceived(channel, new NotificationEventArgs { Collection = collection });
            }
        }

        public void Close()
        {
            lock (opened)
            {
                HttpNotificationChannel channel;
                if (opened.TryGetValue(ChannelName, out channel) && channel == this)
                    opened.Remove(ChannelName);
            }
            IsShellTileBound = false;
            IsShellToastBound = false;
        }
        public void Dispose() { }
        public void BindToShellTile(Collection<Uri> baseUri) { IsShellTileBound = true; }
        public void BindToShellToast() { IsShellToastBound = true; }
    }
}

namespace System.Net
{
    /// <summary>Silverlight's HttpUtility, handing on to .NET's WebUtility.</summary>
    public static class HttpUtility
    {
        public static string UrlEncode(string url) { return WebUtility.UrlEncode(url); }
        public static string HtmlDecode(string html) { return WebUtility.HtmlDecode(html); }
    }
}
