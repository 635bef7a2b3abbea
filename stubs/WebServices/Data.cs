// Part of the web services stand-in for TVShow: the made-up shows, news, videos and tweets of shows.json (air dates as day
// offsets from the day of the request), and the pictures (PNG) and subtitle archives (zip) made from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WebServices
{
    internal sealed class Data
    {
        public List<Show> Shows { get; set; }
        public List<News> News { get; set; }
        public List<Video> Videos { get; set; }
        public List<Tweet> Tweets { get; set; }

        public static Data Load()
        {
            using (Stream s = typeof(Data).Assembly.GetManifestResourceStream("shows.json"))
            {
                Data d = JsonSerializer.Deserialize<Data>(s, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                foreach (Show show in d.Shows)
                {
                    int epnum = 0;
                    foreach (Season season in show.Seasons)
                    {
                        int num = 0;
                        foreach (Episode e in season.Episodes)
                        {
                            e.Show = show;
                            e.Season = season.No;
                            e.Num = ++num;
                            e.EpNum = ++epnum;
                        }
                    }
                }
                return d;
            }
        }

        public Show Show(string id)
        {
            return Shows.FirstOrDefault(s => s.Id.ToString() == id);
        }

        public IEnumerable<Episode> Episodes { get { return Shows.SelectMany(s => s.Episodes); } }

        /// <summary>True when every word of the query is in the text (case ignored).</summary>
        public static bool Matches(string text, string query)
        {
            string[] words = (query ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return words.Length > 0 && words.All(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public static DateTime Day(int offset)
        {
            return DateTime.Today.AddDays(offset);
        }

        /// <summary>A small PNG whose colours come from the key (the picture's URL).</summary>
        public static byte[] Picture(string key, int width = 96, int height = 54)
        {
            byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(key));
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    bool band = ((x + y) / 12) % 2 == 0;
                    raw.WriteByte(band ? h[0] : h[3]);
                    raw.WriteByte(band ? h[1] : h[4]);
                    raw.WriteByte(band ? h[2] : h[5]);
                }
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width);
            BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head);
            png.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            png.Write(tail);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        /// <summary>A zip archive holding one file.</summary>
        public static byte[] Zip(string name, string text)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                {
                    w.Write(text);
                }
            }
            return ms.ToArray();
        }
    }

    internal sealed class Show
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Network { get; set; }
        public string Country { get; set; }
        public string Airtime { get; set; }
        public int Gmt { get; set; }
        public int Runtime { get; set; }
        public string Status { get; set; }
        public string Classification { get; set; }
        public List<string> Genres { get; set; }
        public int TvdbId { get; set; }
        public int SubId { get; set; }
        public List<string> SubLangs { get; set; }
        public string Description { get; set; }
        public List<Season> Seasons { get; set; }
        public List<Comment> Comments { get; set; } = new List<Comment>();

        public IEnumerable<Episode> Episodes { get { return Seasons.SelectMany(s => s.Episodes); } }
        public bool Ended { get { return Status.Contains("Ended"); } }
        public DateTime Started { get { return Data.Day(Episodes.Min(e => e.Day)); } }
        public DateTime Finished { get { return Data.Day(Episodes.Max(e => e.Day)); } }
        public string Link { get { return "http://www.tvrage.com/" + Name.Replace(' ', '_'); } }
        public string Image { get { return "http://images.tvrage.com/shows/" + Id / 100 + "/" + Id + ".jpg"; } }
        /// <summary>The show's name as tvguide and trakt put it in their URLs.</summary>
        public string Slug { get { return Name.ToLowerInvariant().Replace(' ', '-'); } }
    }

    internal sealed class Season
    {
        public int No { get; set; }
        public List<Episode> Episodes { get; set; }
    }

    internal sealed class Episode
    {
        public string Title { get; set; }
        public int Day { get; set; }
        public string Summary { get; set; }
        public double? Rating { get; set; }
        public int? Votes { get; set; }
        [JsonIgnore] public Show Show;
        [JsonIgnore] public int Season;
        [JsonIgnore] public int Num;
        [JsonIgnore] public int EpNum;

        /// <summary>
        /// Episode ids are made from the show id and the running episode number, so show 12's fifth
        /// episode is 1205; the real TVRage numbered episodes on their own.
        /// </summary>
        public int Id { get { return Show.Id * 100 + EpNum; } }
        public string SxE { get { return Season + "x" + Num.ToString("00"); } }
        public DateTime AirDate { get { return Data.Day(Day); } }
        public bool Aired { get { return Day <= 0; } }
        public string Link { get { return Show.Link + "/episodes/" + Id; } }
        /// <summary>Air time in GMT: the air date at the show's air time, less its zone.</summary>
        public DateTime AirGmt { get { return AirDate + TimeSpan.Parse(Show.Airtime) - TimeSpan.FromHours(Show.Gmt); } }
        public string Text { get { return Summary ?? Show.Name + " " + SxE + ": " + Title + "."; } }
        /// <summary>
        /// With no rating in the data, the score is made up from the id rather than from votes: for
        /// id 1205, 1205 * 7 = 8435, 8435 % 25 = 10, giving 7 + 1.0 = 8.0, and any id lands between
        /// 7.0 and 9.4.
        /// </summary>
        public double Score { get { return Rating ?? 7 + (Id * 7 % 25) / 10.0; } }
        public int VoteCount { get { return Votes ?? 20 + Id % 60; } }
        public long SubEpisodeId { get { return Show.SubId * 10000L + Season * 100 + Num; } }
    }

    internal sealed class Comment
    {
        public string Ep { get; set; }
        public string User { get; set; }
        public string Text { get; set; }
        public int Day { get; set; }
        public bool Trakt { get; set; }
        [JsonIgnore] public DateTime Posted;
    }

    internal sealed class News
    {
        public int Id { get; set; }
        public string Feed { get; set; }
        public int Show { get; set; }
        public int Day { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime Date { get { return Data.Day(Day).AddHours(7 + Id % 10); } }
    }

    internal sealed class Video
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public int Seconds { get; set; }
        public int Day { get; set; }
    }

    internal sealed class Tweet
    {
        public string User { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public int Hours { get; set; }
        [JsonIgnore] public long Id;
        [JsonIgnore] public DateTime Posted;
    }
}
