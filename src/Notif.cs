/*
 * Manages the app's single push notification channel, named "tvshow". It opens or reuses the
 * channel, binds it to tile and toast notifications, closes it, and shows toasts that arrive while
 * the app is running. One shared object is reached through Instance, and its myChannel field is
 * the state every method reads and resets. CreatingANotificationChannel must run before the two
 * Binding methods, which do nothing while myChannel is null. On failure it sets flags on the main
 * view model so the next attempt builds a fresh channel instead of finding the old one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Phone.Notification;
using System.Windows;
using System.Windows.Media.Imaging;
using Dalvatia;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;

namespace TVShow
{
    public class Notif
    {
        public HttpNotificationChannel myChannel;
   
        /// <summary>
        /// Created once when the class is first used; with the private constructor below, no other
        /// instance can exist.
        /// </summary>
        private static readonly Notif instance = new Notif();

        private Notif() { }

        public static Notif Instance
        {
            get
            {
                return instance;
            }
        }

        public void CreatingANotificationChannel()
        {
            try
            {
                // When a new channel is forced, Find is skipped so a channel left over from a
                // failed attempt or a reset is not reused.
                if (ViewModelLocator.MainStatic.ForceNewChannel)
                {
                    myChannel = null;
                }
                else
                {
                    myChannel = HttpNotificationChannel.Find("tvshow");
                }

                if (myChannel == null)
                {
                    myChannel = new HttpNotificationChannel("tvshow");
                    
                    // Handlers are attached before Open so they are in place for any events the
                    // opening raises.
                    SetUpDelegates();

                    myChannel.Open();

                    // Cleared only after Open succeeds; if Open throws, the catch block sets it
                    // back to true.
                    ViewModelLocator.MainStatic.ForceNewChannel = false;
                }
                else
                {
                    // A reused channel gets the same handlers so incoming toasts still reach this
                    // object.
                    SetUpDelegates();
                }
            }
            catch (Exception exc)
            {
                // Matches the exact exception text, so only this wording shows the quota message;
                // every other failure shows its own text.
                if (exc.Message == "Channel quota exceeded")
                {
                    MessageBox.Show(AppResources.ForceNotifDisabled);
                }
                else
                {
                    MessageBox.Show(string.Format(AppResources.CantActivateNotification, exc.Message));
                }

                // Errors while closing are ignored so the reset below always runs.
                try
                {
                    if (myChannel != null)
                    {
                        myChannel.Close();
                        myChannel.Dispose();
                    }
                }
                catch { }

                // Forces a fresh channel next time and turns off both tile and toast options,
                // since no working channel exists.
                ViewModelLocator.MainStatic.ForceNewChannel = true;
                myChannel = null;
                ViewModelLocator.MainStatic.LiveTile = false;
                ViewModelLocator.MainStatic.Toast = false;
            }
        }

        public void StopNotif()
        {
            try
            {
                if (myChannel == null)
                {
                    // After a restart the field can be null while the system still holds the
                    // channel, so Find locates it for closing.
                    myChannel = HttpNotificationChannel.Find("tvshow");
                }
                if (myChannel != null)
                {
                    myChannel.Close();

                    RemoveDelegates();
                    myChannel = null;
                }
            }
            catch
            { }
        }

        void RemoveDelegates()
        {
        }

        void SetUpDelegates()
        {

            myChannel.ChannelUriUpdated +=
                     new EventHandler<NotificationChannelUriEventArgs>(myChannel_ChannelUriUpdated);
            myChannel.ShellToastNotificationReceived +=
                     new EventHandler<NotificationEventArgs>(myChannel_ShellToastNotificationReceived);
        }

        void myChannel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
        }

        void myChannel_ShellToastNotificationReceived(object sender, NotificationEventArgs e)
        {
            if (e.Collection != null)
            {
                // The toast payload must contain both the wp:Text1 and wp:Text2 keys read below.
                var collection = (Dictionary<string, string>)e.Collection;

                // The popup is built and shown on the UI thread through the dispatcher.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    ToastPrompt toast = new ToastPrompt();
                    // The toast stays visible for 10 seconds.
                    toast.MillisecondsUntilHidden = 10000;
                    toast.Title = collection["wp:Text1"];
                    toast.Message = collection["wp:Text2"];
                    toast.ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.Relative));
                    toast.Show(false);
                });
            }
        }

        /*
         * Binding a Notification Channel to a Live Tile Notification
         */
        public void BindingANotificationsChannelToALiveTileNotification()
        {
            try
            {
                if (myChannel != null)
                {
                    // Binding is skipped when the channel is already bound to the tile.
                    if (!myChannel.IsShellTileBound)
                    {
                        Collection<Uri> col = new Collection<Uri>();
                        // The list gives the base URIs from which tile updates may load remote
                        // images.
                        col.Add(new Uri("http://www.tileservice.example"));
                        myChannel.BindToShellTile(col);
                    }
                }
            }
            catch { }
        }

        /*
         * Binding a Notification Channel to a Toast Notification
         */
        public void BindingANotificationsChannelToAToastNotification()
        {
            try
            {
                if (myChannel != null)
                {
                    if (!myChannel.IsShellToastBound)
                    {
                        myChannel.BindToShellToast();
                    }
                }
            }
            catch { }
        }

        internal void ForceReset()
        {
            // The flag is set before closing, so the next CreatingANotificationChannel call
            // creates a new channel even if Close or Dispose throws.
            ViewModelLocator.MainStatic.ForceNewChannel = true;

            try
            {
                if (myChannel != null)
                {
                    myChannel.Close();
                    myChannel.Dispose();
                }
            }
            catch { }
        }
    }
}
