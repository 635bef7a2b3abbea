/*
 * Checks that the backup code from MainViewModel round-trips the seen marks. GetSaveString writes
 * the marks of MyTVShows into a string framed by "C", and ImportBackup reads them back onto the
 * same shows, returning 0 on success and -1 on a code it refuses. Both tests clear the shared
 * MainStatic's show list first, because the view model is static and shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TVShow.Models;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The backup code: GetSaveString, then ImportBackup of that code gives back the seen marks.</summary>
    public class BackupCodeTests
    {
        /// <summary>
        /// Builds a show whose episodes are all in season 1 and listed newest first. Entry i gets
        /// number Length - i and airs i + 1 weeks ago, so three marks give episodes 3, 2 and 1,
        /// airing 7, 14 and 21 days back. Each episode points back to its show.
        /// </summary>
        private static Models.TVShow Show(string id, params bool[] seenNewestFirst)
        {
            var show = new Models.TVShow { Id = id, Title = "Show " + id };
            for (int i = 0; i < seenNewestFirst.Length; i++)
            {
                show.Episodes.Add(new Episode
                {
                    Season = 1,
                    SeasonNum = seenNewestFirst.Length - i,
                    Diffusion = DateTime.Today.AddDays(-7 * (i + 1)),
                    seen = seenNewestFirst[i],
                    TvShow = show
                });
            }
            return show;
        }

        /// <summary>
        /// Reads the marks in list order, the order Show used, so they compare directly with the
        /// input array.
        /// </summary>
        private static bool[] Marks(Models.TVShow show)
        {
            return show.Episodes.Select(e => e.Seen).ToArray();
        }

        [Fact]
        public void CodeRoundTripGivesBackTheSeenMarks()
        {
            var main = ViewModelLocator.MainStatic;
            var cases = new List<bool[]>
            {
                new[] { false, false, false },              // all unseen
                new[] { false, true, true, true },          // seen up to the last aired one but the newest
                new[] { true, false, true, false, true }    // seen with gaps
            };
            main.MyTVShows.Clear();
            for (int i = 0; i < cases.Count; i++)
                main.MyTVShows.Add(Show("10" + i, cases[i]));

            string code = main.GetSaveString();
            Assert.StartsWith("C", code);
            Assert.EndsWith("C", code);

            // Every mark is flipped first, so the import has to restore each value rather than
            // simply leave it untouched.
            foreach (var show in main.MyTVShows)
                show.Episodes.ForEach(e => e.seen = !e.seen);

            // 0 means the code was accepted. The count stays at three, so no show was added or
            // dropped.
            Assert.Equal(0, main.ImportBackup(code));
            Assert.Equal(cases.Count, main.MyTVShows.Count);
            for (int i = 0; i < cases.Count; i++)
                Assert.Equal(cases[i], Marks(main.MyTVShows[i]));
        }

        [Fact]
        public void ImportBackupRefusesMalformedCodes()
        {
            var main = ViewModelLocator.MainStatic;
            main.MyTVShows.Clear();
            main.MyTVShows.Add(Show("200", true, false));
            string code = main.GetSaveString();

            // Both an empty code and a code whose closing C is changed to D are refused.
            Assert.Equal(-1, main.ImportBackup(""));
            Assert.Equal(-1, main.ImportBackup("C" + code.Substring(1, code.Length - 2) + "D"));

            // An id holding the separator makes an odd number of fields: "200|@0|7|x|$"
            main.MyTVShows.Add(new Models.TVShow { Id = "7|x", Title = "Seven" });
            // The refused import leaves the list as it was, and both shows are still in it.
            Assert.Equal(-1, main.ImportBackup(main.GetSaveString()));
            Assert.Equal(2, main.MyTVShows.Count);
        }
    }
}
