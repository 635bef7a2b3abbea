/*
 * Drives the settings page through the shared Phone helpers. Each test launches the app and adds
 * one followed show with exactly three seen episodes through ShowOnSettingsPage. It then taps or
 * selects controls by name and checks the main view model, the screen text or the host's log.
 * Tests that need the paid version switch the store with Phone.SetStore(true) and switch it back
 * in a finally block, so the next test starts unpaid again. The backup tests count seen marks with
 * Seen and wait with Phone.Until, because imports and restores finish after the tap returns.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>Settings, backup (mail, import page, cloud) and push notifications, through the settings page.</summary>
    public class SettingsTests
    {
        /// <summary>A show with its three oldest episodes seen, on the settings page.</summary>
        private static Models.TVShow ShowOnSettingsPage()
        {
            var show = Phone.AddShow("24101", "Harbor Lights");
            show.Episodes.ForEach(e => e.seen = false);
            // Every seen mark is cleared first, then only the last three episodes in list order
            // are marked: with 20 episodes, Skip(17) keeps the final three. The backup tests
            // expect exactly this count of 3 back.
            show.Episodes.Skip(show.Episodes.Count - 3).ToList().ForEach(e => e.seen = true);
            Phone.Do("tap settings");
            Assert.IsType<SettingPage>(PhoneHost.Page);
            return show;
        }

        private static int Seen(MainViewModel main)
        {
            // Counts seen marks across all followed shows, so it equals one show's count only
            // while MyTVShows holds that single show.
            return main.MyTVShows.Sum(t => t.Episodes.Count(e => e.Seen));
        }

        [Fact]
        public void SettingsChangedOnThePageReachTheMainPageLists()
        {
            var main = Phone.Launch();
            // Both display settings and the personal offset start at zero so that selecting index
            // 1 on the page is a real change; the same values are set again at the end so the next
            // test does not start from this test's choices.
            main.FollowingDisplay = main.EpisodeLabelType = 0;
            main.ChangePersonalOffset(0);
            ShowOnSettingsPage();

            Phone.Do("select TimerAjuster 1");
            Phone.Do("select FollowingDisplay 1");
            Phone.Do("select EpisodeLabel 1");
            // The log is emptied first so the assertion below sees only what the live tile switch
            // wrote; with the unpaid store the switch stays off and the full-version message is
            // logged.
            PhoneHost.TakeLog();
            Phone.Do("tap LiveTileNotif");
            Assert.False(main.LiveTile);
            Assert.Contains(PhoneHost.TakeLog(), l => l.Contains(AppResources.NeedFullVersion));

            Phone.Do("back");
            Assert.Equal(3, main.PersonalOffset);
            string screen = PhoneHost.Screen();
            Assert.Contains("[1] This week", screen);
            Assert.Matches("Harbor Lights \\| S\\d\\dE\\d\\d", screen);
            main.FollowingDisplay = main.EpisodeLabelType = 0;
            main.ChangePersonalOffset(0);
        }

        [Fact]
        public void MailExportImportedOnANewPhoneGivesBackShowsAndSeenMarks()
        {
            var main = Phone.Launch();
            ShowOnSettingsPage();
            Phone.Do("tap \"export by mail\"");
            // The backup code is the part of the single "email compose" log line after "body="; it
            // is pasted unchanged into the import page below.
            string mail = PhoneHost.TakeLog().Single(l => l.StartsWith("email compose")).Split("body=")[1];

            // Emptying the followed shows means the show and its seen marks can only come back
            // from the pasted code.
            main.MyTVShows.Clear();
            Phone.Do("tap \"import a code\"");
            ((ImportBackup)PhoneHost.Page).BackupCode.Text = mail;
            Phone.Do("appbar 1");
            Assert.IsType<SettingPage>(PhoneHost.Page);
            Assert.Contains(AppResources.BackupImportOk, PhoneHost.Screen());
            // The seen marks arrive after the page has returned, so the test waits for them before
            // counting.
            Phone.Until(() => Seen(main) > 0);
            Assert.Equal("24101", main.MyTVShows.Single().Id);
            Assert.Equal(3, Seen(main));

            // A code that does not end as it starts is refused; text with no code imports nothing.
            Phone.Do("tap \"import a code\"");
            ((ImportBackup)PhoneHost.Page).BackupCode.Text = "----\nC1234Z\n----";
            Phone.Do("appbar 1");
            Assert.Contains(AppResources.BackupCantImportData, PhoneHost.Screen());
            Phone.Do("tap \"import a code\"");
            Phone.Do("type BackupCode no code here");
            Phone.Do("appbar 1");
            Assert.IsType<SettingPage>(PhoneHost.Page);
            Assert.Single(main.MyTVShows);

            // The main page lists the imported show by name, with its seen marks.
            Phone.Do("back");
            string screen = PhoneHost.Screen();
            Assert.Contains("| HARBOR LIGHTS | You therefore have 9 episodes not seen.", screen);
            Assert.Contains("[0] mark as seen | HARBOR LIGHTS | 1x04 | Undertow", screen);
        }

        [Fact]
        public void CloudSaveThenRestoreGivesBackTheSeenMarks()
        {
            // Cloud backup needs the paid version; the finally block puts the store back whatever
            // the outcome.
            Phone.SetStore(true);
            try
            {
                var main = Phone.Launch();
                var show = ShowOnSettingsPage();
                Phone.Do("tap \"export to cloud\"");
                string screen = "";
                // The last screen text read is kept, so the assertion after the wait checks the
                // same text that ended it.
                Phone.Until(() => (screen = PhoneHost.Screen()).Contains("saved in the 'cloud'"));
                Assert.Contains("TVShow: " + AppResources.BackupCloudDone.Substring(0, 60), screen);

                // With every episode marked seen locally, a count of exactly 3 can only come from
                // the restored backup.
                show.Episodes.ForEach(e => e.seen = true);
                // Answers yes to the confirmation the restore asks for; its logged text is matched
                // only up to the first '{', the part before any value is filled in.
                PhoneHost.AnswerNext(true);
                Phone.Do("tap \"update from cloud\"");
                Phone.Until(() => Seen(main) == 3);
                Assert.Equal(3, Seen(main));
                Assert.Contains(PhoneHost.TakeLog(), l => l.Contains(AppResources.BackupValidation.Split('{')[0]));
            }
            finally
            {
                Phone.SetStore(false);
            }
        }

        [Fact]
        public void PushRegistrationIsSentOnSaveAndToastsShow()
        {
            Phone.SetStore(true);
            try
            {
                // A new phone, paid: live tile and toast on, the channel opens at launch.
                ViewModelLocator.MainStatic.ToString();
                // MainStatic is read once before ClearMain, and the isolated store is removed so
                // the launch below reads no saved data.
                ViewModelLocator.ClearMain();
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.Remove();
                var main = Phone.Launch();
                ShowOnSettingsPage();
                Assert.Null(Phone.Do("tap Harbor Lights"));
                main.Save();
                // Registrations are keyed by the device id; the expected query holds the
                // URL-encoded channel address and the show id 24101 among its fields.
                string device = Utils.GetDeviceUniqueID();
                Phone.Until(() => Phone.Services.Registrations.ContainsKey(device));
                Assert.Matches("n=http%3A%2F%2Fpush.example%2F.*&y=1&a=24101&", Phone.Services.Registrations[device]);

                PhoneHost.PushToast("Harbor Lights", "airs tonight");
                PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(5));
                Assert.Matches("popup\\s+TextBlock \"Harbor Lights: airs tonight\"", PhoneHost.Screen());

                // Turning off only the live tile keeps the registration because toasts are still
                // on; turning off toasts as well removes it, which happens after the tap and so is
                // waited for.
                Phone.Do("tap LiveTileNotif");
                Assert.True(Phone.Services.Registrations.ContainsKey(device));
                Phone.Do("tap ToastNotif");
                Phone.Until(() => !Phone.Services.Registrations.ContainsKey(device));
                Assert.False(Phone.Services.Registrations.ContainsKey(device));
            }
            finally
            {
                Phone.SetStore(false);
            }
        }
    }
}
