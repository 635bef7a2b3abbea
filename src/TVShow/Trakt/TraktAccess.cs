/*
 * Posts episode shouts and ratings to the Trakt API. Both methods build the same JSON body from
 * Username, Password and the episode, naming the show by TVDB id or else by title and year. They
 * send it with an asynchronous POST whose response EndResponse closes. Errors at every step are
 * swallowed, and nothing reports success or failure to the caller.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Dalvatia;
using TVShow.Models;
using System.Linq;

namespace TVShow.Trakt
{
    public class TraktAccess
    {
        /// <summary>
        /// Sent in every request body; set both before calling either method.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }

        internal void SendForEpisode(Episode episode, string message)
        {
            var json = new Facebook.JsonObject();
            json.Add("username", Username);
            json.Add("password", Password);
            // Without a TVDB id the show is named by title plus the year of its last episode's
            // Diffusion date; the year is left out when the show has no episodes.
            if (!string.IsNullOrEmpty(episode.TvShow.TvDbId))
            {
                json.Add("tvdb_id", episode.TvShow.TvDbId);
            }
            else
            {
                json.Add("title", episode.TvShow.Title);
                if (episode.TvShow.Episodes.Any())
                {
                    json.Add("year", episode.TvShow.Episodes.Last().Diffusion.Year);
                }
            }
            json.Add("season", episode.Season);
            json.Add("episode", episode.SeasonNum);
            json.Add("shout", message);

            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("   https://api.trakt.tv/shout/episode/YOUR_TRAKT_API_KEY");
            req.Method = "POST";

            // The body is written inside the request-stream callback, and only then is the
            // response requested; exceptions there are caught and dropped.
            req.BeginGetRequestStream(new AsyncCallback((iar) =>
            {
                try
                {
                    var requestStream = req.EndGetRequestStream(iar);

                    byte[] content = Encoding.UTF8.GetBytes(json.ToString());
                    requestStream.Write(content, 0, content.Length);
                    
                    requestStream.Close();                

                    req.BeginGetResponse(new AsyncCallback(EndResponse), req);
                }
                catch
                {
                }
            }), null);
        }


        internal void RateEpisode(Episode episode, int value)
        {
            var json = new Facebook.JsonObject();
            json.Add("username", Username);
            json.Add("password", Password);
            if (!string.IsNullOrEmpty(episode.TvShow.TvDbId))
            {
                json.Add("tvdb_id", episode.TvShow.TvDbId);
            }
            else
            {
                json.Add("title", episode.TvShow.Title);
                if (episode.TvShow.Episodes.Any())
                {
                    json.Add("year", episode.TvShow.Episodes.Last().Diffusion.Year);
                }
            }
            json.Add("season", episode.Season);
            json.Add("episode", episode.SeasonNum);
            // Reduces the score to the two values sent: 4 becomes hate, 5 or more becomes love.
            json.Add("rating", value < 5 ? "hate" : "love");

            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create("   https://api.trakt.tv/rate/episode/YOUR_TRAKT_API_KEY");
            req.Method = "POST";

            req.BeginGetRequestStream(new AsyncCallback((iar) =>
            {
                try
                {
                    var requestStream = req.EndGetRequestStream(iar);

                    byte[] content = Encoding.UTF8.GetBytes(json.ToString());
                    requestStream.Write(content, 0, content.Length);

                    requestStream.Close();

                    req.BeginGetResponse(new AsyncCallback(EndResponse), req);
                }
                catch
                {
                }
            }), null);
        }

        /// <summary>
        /// The request travels in AsyncState; the response is closed unread, and any exception is
        /// ignored.
        /// </summary>
        private static void EndResponse(IAsyncResult iarResp)
        {
            try
            {
                ((HttpWebRequest)iarResp.AsyncState).EndGetResponse(iarResp).Close();
            }
            catch
            {
            }
        }
    }
}
