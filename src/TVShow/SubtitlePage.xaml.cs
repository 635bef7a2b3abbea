/*
 * Pauses subtitle playback while the page is left or its slider is dragged, and resumes it
 * afterwards if it had been playing. The oldState field remembers whether playback was running
 * when this page paused it. The slider and time-picker handlers use that flag to restart playback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using TVShow.ViewModels;

namespace TVShow
{
    public partial class SubtitlePage : PhoneApplicationPage
    {
        /// <summary>
        /// True only when this page paused playback that had been running, so a later handler knows
        /// to resume it.
        /// </summary>
        private bool oldState = false;

        public SubtitlePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Leaving for the episode page stops playback and forgets the state, so nothing
            // resumes later.
            if (e.Uri.OriginalString == "/EpisodePage.xaml")
            {
                oldState = false;
                ViewModelLocator.SubtitleStatic.Playing = false;
                return;
            }

            if (e.Uri.OriginalString.StartsWith("app://"))
            {
                ViewModelLocator.SubtitleStatic.Save();
                return;
            }

            // Any other navigation records the state and pauses, so the time picker can resume
            // playback.
            oldState = ViewModelLocator.SubtitleStatic.Playing;
            ViewModelLocator.SubtitleStatic.Playing = false;
            
        }
        private void Slider_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            oldState = ViewModelLocator.SubtitleStatic.Playing;
            ViewModelLocator.SubtitleStatic.Playing = false;
        }

        private void Slider_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (oldState)
            {
                ViewModelLocator.SubtitleStatic.Playing = true;
                oldState = false;
            }

        }

        /// <summary>
        /// Resumes only when a value was picked and playback had been running; unlike the slider
        /// handler, this leaves oldState set.
        /// </summary>
        private void TimeSpanPicker_ValueChanged(object sender, Coding4Fun.Phone.Controls.Toolkit.ValueChangedEventArgs<TimeSpan> e)
        {
            if (e.NewValue.HasValue && oldState)
            {
                ViewModelLocator.SubtitleStatic.Playing = true;
            }
        }


    }
}
