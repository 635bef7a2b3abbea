using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;
using TVShow.Models;
using System.IO.IsolatedStorage;

namespace TVShow {
  public partial class App : Application {

    // Easy access to the root frame of the Phone Application.
    public PhoneApplicationFrame RootFrame { get; private set; }

    /// <summary>
    /// Constructor for the Application object.
    /// </summary>
    public App() {

      // Global handler for uncaught exceptions.
      UnhandledException += Application_UnhandledException;

      // Show graphics profiling information while debugging.
      if (Debugger.IsAttached) {

        // Display the current frame rate counters.
        Application.Current.Host.Settings.EnableFrameRateCounter = true;

      }

      // Populate tilt effect of listbox
      TiltEffect.TiltableItems.Add(typeof(EpisodeItem));

      // Standard XAML initialization
      InitializeComponent();

      // Phone-specific initialization
      InitializePhoneApplication();

    }

    // Code to execute when the application is launching (eg, from Start)
    // This code will not execute when the application is reactivated
    private void Application_Launching(object sender, LaunchingEventArgs e) {

      SubtitlePresenter.GetInstance();

      if(ViewModelLocator.MainStatic.NeedNotification) {
        ViewModelLocator.MainStatic.RegisterNotif();
      }

    }

    // Code to execute when the application is activated (brought to foreground)
    // This code will not execute when the application is first launched
    private void Application_Activated(object sender, ActivatedEventArgs e) {



    }

    // Code to execute when the application is deactivated (sent to background)
    // This code will not execute when the application is closing
    private void Application_Deactivated(object sender, DeactivatedEventArgs e) {

      ViewModelLocator.MainStatic.Save();
      SubtitlePresenter.GetInstance().Save();

    }

    // Code to execute when the application is closing (eg, user hit Back)
    // This code will not execute when the application is deactivated
    private void Application_Closing(object sender, ClosingEventArgs e) {

      ViewModelLocator.MainStatic.Save();
      SubtitlePresenter.GetInstance().Save();

      var myTVShows = ViewModelLocator.MainStatic.MyTVShows;

      using(var isoFil = IsolatedStorageFile.GetUserStoreForApplication()) {
        if(isoFil.DirectoryExists("localcache")) {
          var files = isoFil.GetFileNames("localcache\\*");
          foreach(var file in files) {
            try {
              var filepath = "/localcache/" + file;
              if(myTVShows.FirstOrDefault(ef => ef.Background == filepath) == null) {
                isoFil.DeleteFile(filepath);
              }
            } catch {
            }
          }
        }
      }


    }

    // Code to execute if a navigation fails
    private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e) {

      if (Debugger.IsAttached) {

        // A navigation has failed; break into the debugger
        Debugger.Break();

      }

    }

    // Code to execute on Unhandled Exceptions
    private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {

      if (Debugger.IsAttached) {

        // An unhandled exception has occurred; break into the debugger
        Debugger.Break();

      }

    }

    public long StartTime { get; set; }

    public void OutputTimestamp(string location) {

      if(location == "TestOne_Loaded") {
        long now = System.Environment.TickCount;
      }

    }

    #region Phone application initialization

    // Avoid double-initialization
    private bool phoneApplicationInitialized = false;

    // Do not add any additional code to this method
    private void InitializePhoneApplication() {

      if (phoneApplicationInitialized)
        return;

      // Create the frame but don't set it as RootVisual yet; this allows the splash
      // screen to remain active until the application is ready to render.
      RootFrame = new PhoneApplicationFrame();
      RootFrame.Navigated += CompleteInitializePhoneApplication;

      // Handle navigation failures
      RootFrame.NavigationFailed += RootFrame_NavigationFailed;

      // Ensure we don't initialize again
      phoneApplicationInitialized = true;

    }

    // Do not add any additional code to this method
    private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e) {

      // Set the root visual to allow the application to render
      if (RootVisual != RootFrame)
        RootVisual = RootFrame;

      // Remove this handler since it is no longer needed
      RootFrame.Navigated -= CompleteInitializePhoneApplication;
    }

    #endregion

  }
}
