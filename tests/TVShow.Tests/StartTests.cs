using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The app starts on its main page, saves on close and reads its data back on the next start.</summary>
    public class StartTests
    {
        [Fact]
        public void StartsOnMainPageAndKeepsItsShowsAcrossStarts()
        {
            // The main view model is static and shared between tests, so its shows are emptied
            // first to make this start land on the panel for no followed show.
            var main = ViewModelLocator.MainStatic;
            main.MyTVShows.Clear();

            PhoneHost.Launch(typeof(App).Assembly);
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));

            var page = Assert.IsType<MainPage>(PhoneHost.Page);
            Assert.Equal("notvshow", main.HomePanelChoice);
            Assert.Equal(Visibility.Visible, ((FrameworkElement)((FrameworkElement)page.FindName("Notvshow1")).Parent).Visibility);

            main.MyTVShows.Add(new Models.TVShow { Id = "24101", Title = "Harbor Lights" });
            PhoneHost.Close();

            // Dropping the in-memory view model makes the next MainStatic read load only what
            // Close saved.
            ViewModelLocator.ClearMain();
            Assert.Equal(new[] { "Harbor Lights" }, ViewModelLocator.MainStatic.MyTVShows.Select(t => t.Title).ToArray());

            // The view models are cleaned up, also those that were never made.
            ViewModelLocator.Cleanup();
            // A second call must not throw once everything is already cleaned up.
            ViewModelLocator.Cleanup();
        }
    }
}
