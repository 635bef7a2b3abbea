/*
 * Backs an about page. The constructor binds an FBHelper to the page's login browser and fills in
 * the version text, and each navigation to the page starts the intro storyboard. The buttons open
 * an email draft with app details, post a message through FBHelper with a toast on success, or
 * open store detail pages for three apps.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using TVShow.ViewModels;
using Dalvatia;
using TVShow.Resources;
using Coding4Fun.Phone.Controls;
namespace TVShow {
  public partial class InfoPage : PhoneApplicationPage {

    /// <summary>
    /// Created once per page and bound to the page's login browser control in the constructor.
    /// </summary>
    private FBHelper FBHelper;

    public InfoPage() {

      InitializeComponent();

      FBHelper = new FBHelper();
      FBHelper.SetBrowser(FacebookLoginBrowser);

      // AppResources.Version is a format string with one placeholder, which receives the app
      // version.
      Version.Text = String.Format(AppResources.Version, AppVersion.Version);

    }

    protected override void OnNavigatedTo(NavigationEventArgs e) {

      base.OnNavigatedTo(e);
      StoryboardBegin.Begin();

    }

    private void Contact_Click(object sender, RoutedEventArgs e) {

      EmailComposeTask emailComposeTask = new EmailComposeTask();
      emailComposeTask.To = "support@mail.example";
      // Leading blank lines leave room for the user's text above a footer that carries the app
      // version and the device id.
      emailComposeTask.Body = "\n\n\n------------------------------------------\napp:TVShow " + AppVersion.Version + "\ndeviceid:" + Utils.GetDeviceUniqueID() + "\n------------------------------------------";
      emailComposeTask.Show();

    }

    private void FB_Click(object sender, RoutedEventArgs e) {

      // The callback receives a success flag. A toast is shown only when it is true, and a failure
      // gives no feedback.
      FBHelper.PostMessage(AppResources.LikeTVShowMessage, "http://www.images.example/tvshow/smallmobile.png", null, null, (b) => {

        if(b) {

          Dalvatia.ToastPrompt toast = new Dalvatia.ToastPrompt();
          toast.Title = "TVShow";
          toast.Message = AppResources.MessagePosted;
          toast.TextOrientation = System.Windows.Controls.Orientation.Horizontal;
          toast.ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute));
          toast.Show(false);

        }

      });

    }

    private void Fuse_Click(object sender, RoutedEventArgs e) {

      // Each of the three store handlers differs only in ContentIdentifier, which selects the app
      // whose detail page opens.
      MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
      marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
      marketplaceDetailTask.ContentIdentifier = "FUSE_APP_ID";
      marketplaceDetailTask.Show();

    }

    private void IDaft_Click(object sender, RoutedEventArgs e) {

      MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
      marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
      marketplaceDetailTask.ContentIdentifier = "IDAFT_APP_ID";
      marketplaceDetailTask.Show();

    }

    private void LetterClock_Click(object sender, RoutedEventArgs e) {

      MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
      marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
      marketplaceDetailTask.ContentIdentifier = "LETTERCLOCK_APP_ID";
      marketplaceDetailTask.Show();

    }

  }

}
