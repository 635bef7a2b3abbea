/*
 * Parses a date string into a DateTimeOffset kept in the struct, and DateTime gives it back in
 * local time. Parse first tries the RFC 822 pattern. Any string the pattern does not match goes to
 * DateTimeOffset.Parse with the invariant culture, which throws FormatException on text it cannot
 * read. For a matched string, a two-digit year is widened, the month is read from its first three
 * letters, and the offset comes from a numeric zone or the name table. A string with no zone is
 * taken as UTC.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Fuse
{
    /// <summary>
    /// A date as feeds write it: RFC 822 ("Tue, 10 Jun 2003 04:00:00 GMT", numeric or named zones) or W3C / ISO 8601.
    /// </summary>
    public struct W3CDateTime
    {
        /// <summary>
        /// Groups: 1 is the day, 2 is the first three letters of the month (the rest of the name is
        /// skipped by \w*), 3 is the year, 4 and 5 are the hour and minute, 6 is the optional
        /// seconds and 7 is the optional zone. A leading weekday is accepted but never checked.
        /// </summary>
        private static readonly Regex Rfc822 = new Regex(@"^\s*(?:\w+,\s*)?(\d{1,2})\s+(\w{3})\w*\s+(\d{2,4})\s+(\d{1,2}):(\d{2})(?::(\d{2}))?\s*([+-]\d{4}|[A-Za-z]+)?\s*$");
        private static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };
        private static readonly Dictionary<string, int> Zones = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "UT", 0 }, { "UTC", 0 }, { "GMT", 0 }, { "Z", 0 },
            { "EST", -5 }, { "EDT", -4 }, { "CST", -6 }, { "CDT", -5 }, { "MST", -7 }, { "MDT", -6 }, { "PST", -8 }, { "PDT", -7 },
            { "CET", 1 }, { "CEST", 2 }, { "BST", 1 }
        };

        private readonly DateTimeOffset value;

        private W3CDateTime(DateTimeOffset value)
        {
            this.value = value;
        }

        /// <summary>The date in the phone's local time.</summary>
        public DateTime DateTime
        {
            get { return value.LocalDateTime; }
        }

        public static W3CDateTime Parse(string s)
        {
            var m = Rfc822.Match(s);
            if (!m.Success)
                return new W3CDateTime(DateTimeOffset.Parse(s, CultureInfo.InvariantCulture));

            int year = int.Parse(m.Groups[3].Value);
            // The pivot is 50: "03" becomes 2003 and "99" becomes 1999.
            if (year < 100)
                year += year < 50 ? 2000 : 1900;
            // IndexOf returns -1 for an unknown name, so 0 here means no match. "June" still
            // matches through its "Jun" prefix.
            int month = Array.IndexOf(Months, m.Groups[2].Value.ToLowerInvariant()) + 1;
            if (month == 0)
                throw new FormatException("Unknown month in " + s);
            var zone = TimeSpan.Zero;
            string z = m.Groups[7].Value;
            if (z.StartsWith("+") || z.StartsWith("-"))
            {
                // "+0530" gives 5 h 30 min. For a minus sign the whole span is negated, so "-0130"
                // gives -1 h 30 min.
                zone = new TimeSpan(int.Parse(z.Substring(1, 2)), int.Parse(z.Substring(3, 2)), 0);
                if (z[0] == '-')
                    zone = -zone;
            }
            else if (z.Length > 0)
            {
                int hours;
                // Names missing from the table, such as other regional abbreviations, throw
                // instead of falling back to UTC.
                if (!Zones.TryGetValue(z, out hours))
                    throw new FormatException("Unknown zone in " + s);
                zone = TimeSpan.FromHours(hours);
            }
            int second = m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 0;
            // The DateTimeOffset constructor throws ArgumentOutOfRangeException for an impossible
            // day, for example 31 in a 30-day month.
            return new W3CDateTime(new DateTimeOffset(year, month, int.Parse(m.Groups[1].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value), second, zone));
        }
    }
}
