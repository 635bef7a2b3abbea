// Stand-in of Silverlight for Windows Phone: the application, its host and message boxes (System.Windows).
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Threading;

namespace System.Windows
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public partial class Application
    {
        private static Application current;
        private readonly ResourceDictionary resources = new ResourceDictionary { { "PhoneDarkThemeVisibility", Visibility.Visible } };
        private readonly SilverlightHost host = new SilverlightHost();

        public Application()
        {
            current = this;
            // The phone's theme resources the app reads (dark theme, blue accent).
            resources["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            resources["PhoneAccentColor"] = Media.Color.FromArgb(255, 27, 161, 226);
            resources["PhoneBackgroundColor"] = Media.Colors.Black;
            resources["PhoneFontFamilyNormal"] = new Media.FontFamily("Segoe WP");
            resources["PhoneFontSizeNormal"] = 20.0;
            resources["PhoneForegroundBrush"] = new Media.SolidColorBrush(Media.Colors.White);
            resources["PhoneTextNormalStyle"] = new Style();
        }

        public static Application Current { get { return current; } }
        public ResourceDictionary Resources { get { return resources; } }
        public SilverlightHost Host { get { return host; } }
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return Dispatcher.Main; } }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Silverlight shows a dialog and waits for the user; this stub takes the choice from
            // PhoneHost.Answer, told whether Cancel is offered, and writes the box and its answer
            // to the log.
            bool ok = Microsoft.Phone.Shell.PhoneHost.Answer(button == MessageBoxButton.OKCancel);
            Microsoft.Phone.Shell.PhoneHost.Log("message box" + (string.IsNullOrEmpty(caption) ? "" : " \"" + caption + "\"") + ": " + messageBoxText
                + (button == MessageBoxButton.OKCancel ? " [OK/Cancel] -> " + (ok ? "OK" : "Cancel") : " [OK]"));
            return ok ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Interop
{
    public class Settings
    {
        /// <summary>
        /// Only stored here; on the phone setting it shows the frame-rate counters on screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        private readonly Settings settings = new Settings();
        public Settings Settings { get { return settings; } }
    }
}
