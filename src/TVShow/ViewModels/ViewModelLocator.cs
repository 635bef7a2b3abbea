/*
 * Keeps one lazily created instance of each of five view models in static fields. Each has a
 * static property that creates it on first read and an instance property forwarding to it, so
 * bindings on a locator instance can reach it. Each Clear method calls Cleanup and drops the
 * instance so the next read builds a new one. Each Create method does nothing if the instance
 * exists, and Cleanup clears all five.
 */
namespace TVShow.ViewModels
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Null means not yet created or already cleared.
        /// </summary>
        private static MainViewModel _main = null;
        private static SearchViewModel _search = null;
        private static TvShowViewModel _tvshow = null;
        private static EpisodeViewModel _episode = null;
        private static SubtitleViewModel _subtitle = null;

        public ViewModelLocator()
        {
            
        }

        public static MainViewModel MainStatic
        {
            get
            {
                if (_main == null)
                    CreateMain();
                return _main;
            }
        }

        /// <summary>
        /// Instance wrapper over MainStatic for bindings, which read instance properties.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return MainStatic;
            }
        }

        public static void ClearMain()
        {
            if (_main != null)
                _main.Cleanup();
            _main = null;
        }

        /// <summary>
        /// The main view model comes from MainViewModel.GetInstance rather than a constructor; in
        /// the tryout version, live tile and toast are switched off each time it is assigned here.
        /// </summary>
        public static void CreateMain()
        {
            if (_main == null)
            {
                _main = MainViewModel.GetInstance();
                if (AppVersion.IsTryout)
                {
                    _main.LiveTile = _main.Toast = false;
                }
            }
        }

        public static SearchViewModel SearchStatic
        {
            get
            {
                if (_search == null)
                    CreateSearch();
                return _search;
            }
        }

        public SearchViewModel Search
        {
            get
            {
                return SearchStatic;
            }
        }

        public static void ClearSearch()
        {
            if (_search != null)
                _search.Cleanup();
            _search = null;
        }

        public static void CreateSearch()
        {
            if (_search == null)
                _search = new SearchViewModel();
        }

        /// <summary>
        /// Clears main, search, show, episode and subtitle in that order, each calling Cleanup on
        /// an existing instance first.
        /// </summary>
        public static void Cleanup()
        {
            ClearMain();
            ClearSearch();
            ClearTVShow();
            ClearEpisode();
            ClearSubtitle();
        }


        public static TvShowViewModel TVShowStatic
        {
            get
            {
                if (_tvshow == null)
                    CreateTVShow();
                return _tvshow;
            }
        }

        public TvShowViewModel TVShow
        {
            get
            {
                return TVShowStatic;
            }
        }

        public static void ClearTVShow()
        {
            if (_tvshow != null)
                _tvshow.Cleanup();
            _tvshow = null;
        }

        public static void CreateTVShow()
        {
            if (_tvshow == null)
                _tvshow = new TvShowViewModel();
        }

        public static EpisodeViewModel EpisodeStatic
        {
            get
            {
                if (_episode == null)
                    CreateEpisode();
                return _episode;
            }
        }

        public EpisodeViewModel Episode
        {
            get
            {
                return EpisodeStatic;
            }
        }

        public static void ClearEpisode()
        {
            if (_episode != null)
                _episode.Cleanup();
            _episode = null;
        }

        public static void CreateEpisode()
        {
            if (_episode == null)
                _episode = new EpisodeViewModel();
        }

        public static SubtitleViewModel SubtitleStatic
        {
            get
            {
                if (_subtitle == null)
                    CreateSubtitle();
                return _subtitle;
            }
        }

        public SubtitleViewModel Subtitle
        {
            get
            {
                return SubtitleStatic;
            }
        }

        public static void ClearSubtitle()
        {
            if (_subtitle != null)
                _subtitle.Cleanup();
            _subtitle = null;
        }

        public static void CreateSubtitle()
        {
            if (_subtitle == null)
                _subtitle = new SubtitleViewModel();
        }
    }
}
