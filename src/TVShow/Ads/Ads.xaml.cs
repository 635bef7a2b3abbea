/*
 * Shows a banner ad inside a user control and opens the ad's link when it is tapped. A single
 * static SomaAd is shared by every instance: the first control to load creates it and requests
 * ads, and later instances redisplay the last ad from static fields and then subscribe to new
 * ones. Unloaded removes the subscription. GIF ads are shown in a web browser control through an
 * HTML template, and other images go to an Image control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SOMAWP7;
using Microsoft.Phone.Tasks;
namespace TVShow {
  public partial class Ads : UserControl {

    /// <summary>
    /// Format template: {0} and {1} fill the viewport width and height, and {2} fills the image
    /// source. For example, (300, 50, uri) gives a 300x50 viewport around the image.
    /// </summary>
    private const string testHtml = @"
      <!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
      <html><head><meta name=""viewport"" content=""width={0}, height={1}""/></head><body BGCOLOR=""#00000000"" style=""margin:0px;padding:0px""><a><img src=""{2}"" width=""321""/></a></body></html>";
    /// <summary>
    /// Static, so the ad object and its request cycle outlive any single control instance.
    /// </summary>
    private static SomaAd somaAd;
    /// <summary>
    /// Null until the first ad is shown. True means lastUse holds HTML, and false means it holds an
    /// image URI.
    /// </summary>
    private static bool? lastIsWeb;
    private static string lastUse;
    /// <summary>
    /// While this is null or empty, tapping the ad does nothing.
    /// </summary>
    private static string adClickThruUri;

    public Ads() {

      InitializeComponent();
      Loaded += new RoutedEventHandler(Ads_Loaded);
      Unloaded += new RoutedEventHandler(Ads_Unloaded);

    }

    private void Ads_Unloaded(object sender, RoutedEventArgs e) {

      // The handler is removed so ads that arrive while this control is unloaded do not update it.
      if(somaAd != null) {
        somaAd.NewAdAvailable -= new SomaAd.OnNewAdAvailable(somaAd_NewAdAvailable);
      }

    }

    private void Ads_Loaded(object sender, RoutedEventArgs e) {

      if(somaAd == null) {

        somaAd = new SomaAd();
        somaAd.AdInterval = 20000;
        somaAd.Adspace = 0;
        somaAd.Pub = 0;
        somaAd.AdType = "IMG";
        somaAd.Age = 25;
        somaAd.Kws = "tv tv show movie scheduler tracker series";
        somaAd.NewAdAvailable += new SomaAd.OnNewAdAvailable(somaAd_NewAdAvailable);
        somaAd.GetAd();

      } else {

        // Shows the previous ad at once instead of leaving the control blank until the next ad
        // arrives.
        if(lastIsWeb.HasValue) {

          try {

            if(lastIsWeb.Value) {
              webBrowserAdImage.NavigateToString(lastUse);
              webBrowserAdImage.Visibility = Visibility.Visible;
              imageAd.Visibility = Visibility.Collapsed;
            } else {
              imageAd.Source = new BitmapImage(new Uri(lastUse, UriKind.Absolute));
              webBrowserAdImage.Visibility = Visibility.Collapsed;
              imageAd.Visibility = Visibility.Visible;
            }

            // The control is given an 80-unit height once an ad is displayed.
            if(ActualHeight != 80) {
              Height = 80;
            }

          } catch {
          }

        }

        // Resubscribes because Unloaded removed the handler.
        somaAd.NewAdAvailable += new SomaAd.OnNewAdAvailable(somaAd_NewAdAvailable);

      }

    }

    private void somaAd_NewAdAvailable(object sender, EventArgs e) {

      // An error leaves the previous ad and link in place.
      if(somaAd.Status == "error") return;

      if(somaAd.AdType == "IMG") {
        try {
          // A GIF is wrapped in the HTML page at 300x50 and shown in the browser, and any other
          // content type loads directly as a bitmap.
          if(somaAd.ContentType == "image/gif") {

            string html = String.Format(testHtml, 300, 50, somaAd.AdImageUri);
            webBrowserAdImage.NavigateToString(String.Format(testHtml, 300, 50, somaAd.AdImageUri));
            webBrowserAdImage.Visibility = Visibility.Visible;
            imageAd.Visibility = Visibility.Collapsed;
            lastUse = html;
            lastIsWeb = true;

          } else {
            // An invalid URI throws here, and the catch swallows it, leaving the previous ad
            // visible.
            imageAd.Source = new BitmapImage(new Uri(somaAd.AdImageUri, UriKind.Absolute));
            webBrowserAdImage.Visibility = Visibility.Collapsed;
            imageAd.Visibility = Visibility.Visible;
            lastUse = somaAd.AdImageUri;
            lastIsWeb = false;
          }

          // The link is updated only after the image was displayed without error.
          adClickThruUri = somaAd.Uri;
          if(ActualHeight != 80) {
            Height = 80;
          }
        } catch {
        }
      }

    }

    private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {

      if(!String.IsNullOrEmpty(adClickThruUri)) {
        WebBrowserTask wbt = new WebBrowserTask();
        wbt.URL = adClickThruUri;
        wbt.Show();
      }

    }

  }
}
