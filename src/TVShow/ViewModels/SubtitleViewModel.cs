/*
 * Downloads a zip, reads the first .srt inside it and plays it: each SubtitleElem holds begin and
 * end times in seconds and a text. Setting Position selects the text of the element that covers
 * it. While Playing, a DispatcherTimer moves Position forward by the real time elapsed between
 * ticks and stops at Duration, the latest End. Save puts the elements and the position into
 * PhoneApplicationService.State, and the constructor restores them from there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.Resources;

namespace TVShow.ViewModels
{
    /// <summary>Plays a subtitle file: its texts follow the position while Playing.</summary>
    public class SubtitleViewModel : ViewModelBase
    {
        private const string StateKey = "subtitle";
        /// <summary>
        /// Matches a timing line such as "00:01:02,500 --&gt; 00:01:04,000". Groups 1–4 are the
        /// start and 5–8 the end, and either a comma or a dot may come before the milliseconds.
        /// </summary>
        private static readonly Regex SrtTime = new Regex(@"(\d+):(\d+):(\d+)[,.](\d+)\s*-->\s*(\d+):(\d+):(\d+)[,.](\d+)");

        // Half a second a step: fine enough for subtitles, and the UI thread is idle between steps.
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        /// <summary>
        /// The time of the previous tick, or of the start. Elapsed time is measured by the clock,
        /// so late ticks do not slow playback down.
        /// </summary>
        private DateTime lastTick;
        private double position;
        private string text;
        private string status;

        public SubtitleViewModel()
        {
            Elems = new List<SubtitleElem>();
            timer.Tick += Timer_Tick;
            object saved;
            // The cast expects the exact pair that Save stores. Position is set after Elems so
            // that its text lookup uses the restored list.
            if (PhoneApplicationService.Current != null && PhoneApplicationService.Current.State.TryGetValue(StateKey, out saved))
            {
                var state = (KeyValuePair<List<SubtitleElem>, double>)saved;
                Elems = state.Key;
                Position = state.Value;
            }
        }

        public List<SubtitleElem> Elems { get; private set; }

        /// <summary>The position in seconds.</summary>
        public double Position
        {
            get { return position; }
            set
            {
                position = value;
                RaisePropertyChanged("Position");
                RaisePropertyChanged("PositionTime");
                // Begin counts as inside an element and End does not. When elements overlap, the
                // first in the list wins, and a gap between them gives an empty text.
                var elem = Elems.FirstOrDefault(e => e.Begin <= value && value < e.End);
                Text = elem == null ? "" : elem.Text;
            }
        }

        public TimeSpan? PositionTime
        {
            get { return TimeSpan.FromSeconds(position); }
            // A null position sets 0.
            set { Position = value.HasValue ? value.Value.TotalSeconds : 0; }
        }

        public double Duration
        {
            // The maximum End is used, not the last element's, so an out-of-order file still gets
            // its full length. An empty list gives 0.
            get { return Elems.Count == 0 ? 0 : Elems.Max(e => e.End); }
        }

        public string Text
        {
            get { return text; }
            private set
            {
                // Text is raised only when it changes, so ticks inside the same subtitle send no
                // notification.
                if (text == value)
                    return;
                text = value;
                RaisePropertyChanged("Text");
            }
        }

        public string Status
        {
            get { return status; }
            private set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        public bool Playing
        {
            get { return timer.IsEnabled; }
            set
            {
                // Setting the same value twice does nothing. lastTick is reset on each start, so
                // the time spent paused is not added to the position.
                if (value == timer.IsEnabled)
                    return;
                if (value)
                {
                    lastTick = DateTime.Now;
                    timer.Start();
                }
                else
                {
                    timer.Stop();
                }
                RaisePropertyChanged("Playing");
            }
        }

        /// <summary>Downloads the zip at uri and reads the .srt it holds.</summary>
        public void SetSubtitle(string uri)
        {
            // Playback stops and the old elements are cleared first, so nothing from the previous
            // file shows during the download.
            Playing = false;
            Elems = new List<SubtitleElem>();
            Position = 0;
            Status = AppResources.DataLoading;
            WebClient client = new WebClient();
            // e.Result throws if the download failed. That error, an archive with no .srt entry,
            // and any read or parse error all end in the empty catch with elems left null, which
            // the dispatcher call below turns into the CantLoadSubtitle status.
            client.OpenReadCompleted += (sender, e) =>
            {
                List<SubtitleElem> elems = null;
                try
                {
                    using (var zip = new ZipArchive(e.Result))
                    {
                        var srt = zip.Entries.First(z => z.Name.EndsWith(".srt", StringComparison.OrdinalIgnoreCase));
                        using (var reader = new StreamReader(srt.Open()))
                            elems = Parse(reader.ReadToEnd());
                    }
                }
                catch
                {
                }
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (elems == null || elems.Count == 0)
                    {
                        Status = AppResources.CantLoadSubtitle;
                        return;
                    }
                    Elems = elems;
                    Status = null;
                    // Duration is computed from Elems, so its change has to be raised by hand.
                    // Setting Position to 0 then picks the first text.
                    RaisePropertyChanged("Duration");
                    Position = 0;
                });
            };
            client.OpenReadAsync(new Uri(uri));
        }

        /// <summary>Keeps the subtitle and its position for the return to the app.</summary>
        public void Save()
        {
            // The position field goes in together with the current Elems list.
            PhoneApplicationService.Current.State[StateKey] = new KeyValuePair<List<SubtitleElem>, double>(Elems, position);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            // If a tick arrives 0.62 s after the previous one instead of 0.5 s, the position grows
            // by 0.62.
            Position = position + (now - lastTick).TotalSeconds;
            lastTick = now;
            // The position can pass Duration by up to one tick before playback stops.
            if (position >= Duration)
                Playing = false;
        }

        private static List<SubtitleElem> Parse(string srt)
        {
            var elems = new List<SubtitleElem>();
            // Carriage returns are dropped, and blocks are split at blank lines, including lines
            // that hold only spaces.
            foreach (var block in Regex.Split(srt.Replace("\r", ""), @"\n\s*\n"))
            {
                var lines = block.Trim().Split('\n');
                // The text is everything after the timing line, so a number line before it is
                // skipped. A block with no timing line adds nothing.
                var line = Array.FindIndex(lines, l => SrtTime.IsMatch(l));
                if (line < 0)
                    continue;
                var m = SrtTime.Match(lines[line]);
                elems.Add(new SubtitleElem
                {
                    Begin = Seconds(m, 1),
                    End = Seconds(m, 5),
                    Text = string.Join("\n", lines.Skip(line + 1))
                });
            }
            return elems;
        }

        private static double Seconds(Match m, int group)
        {
            Func<int, int> g = i => int.Parse(m.Groups[group + i].Value, CultureInfo.InvariantCulture);
            // For example, 01:02:03,450 gives 3600 + 120 + 3 + 0.45 = 3723.45 seconds.
            return g(0) * 3600 + g(1) * 60 + g(2) + g(3) / 1000.0;
        }
    }
}
