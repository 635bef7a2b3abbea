/*
 * Builds HTML pages for the phone's web view and decodes web responses into strings. WrapHtml
 * assembles a page from HtmlHeader and from ConvertExtendedASCII. HtmlHeader styles links in the
 * theme accent colour, and ConvertExtendedASCII turns non-ASCII characters into numeric entities
 * so the body fits the declared ISO-8859-1 charset. ExtractResponse chooses a text encoding
 * through GuessDownloadEncoding, which tries the Content-Type header first and then an encoding
 * attribute on the body's first line, and falls back to a default StreamReader.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text;
using System.Text.RegularExpressions;

namespace TVShow
{
    public class Utils
    {

        public static string ColorToHTML(System.Windows.Media.Color c)
        {
            // Hex format "X" is uppercase and unpadded, so PadLeft keeps each channel at two
            // digits: R=10, G=255, B=0 gives "#0AFF00". Alpha is dropped.
            return "#" + c.R.ToString("X").PadLeft(2, '0') + c.G.ToString("X").PadLeft(2, '0') + c.B.ToString("X").PadLeft(2, '0');
        }

        public static string GetDeviceUniqueID()
        {
            byte[] id = null;
            object uniqueId;
            if (Microsoft.Phone.Info.DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out uniqueId))
            {
                id = (byte[])uniqueId;
            }

            // BitConverter writes bytes as "1A-2B", which becomes "1A2B". If the property is
            // missing, id stays null and BitConverter.ToString throws ArgumentNullException.
            return BitConverter.ToString(id).Replace("-", "");
        }

        public static string HtmlHeader(string style, double viewportWidth)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<head>");
            sb.Append("<META http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\">");
            sb.Append("<style>");

            // The resource must be a Color, or the cast throws.
            sb.Append("a {" + "color:" + ColorToHTML((System.Windows.Media.Color)Application.Current.Resources["PhoneAccentColor"]) + "}");
            sb.Append("img{border:8px solid white;margin:0px 4px}");
            // The caller's style comes after the defaults, so its rules override them at equal
            // specificity.
            sb.Append(style);
            sb.Append("</style>");

            sb.Append("<script type=\"text/javascript\">");
            // These functions let the host switch the body font to 10px for landscape or 18px for
            // portrait.
            sb.Append("function ToLanscape(){document.body.style.fontSize='10px';}");
            sb.Append("function ToPortrait(){document.body.style.fontSize='18px';\t}");
            sb.Append("</script>");
            sb.Append("</head>");
            return sb.ToString();
        }


        public static string ConvertExtendedASCII(string HTML)
        {
            string retVal = "";
            char[] s = HTML.ToCharArray();
            foreach (char c in s)
            {
                // Each UTF-16 unit above 127 becomes a decimal entity, so 'é' (233) becomes
                // "&#233;". A surrogate pair yields two separate entities.
                if (Convert.ToInt32(c) > 127)
                {
                    retVal += "&#" + Convert.ToInt32(c) + ";";
                }
                else
                {
                    retVal += c;
                }
            }
            return retVal;

        }

        public static string WrapHtml(string htmlSubString, string style, double viewportWidth)
        {


            StringBuilder sb = new StringBuilder();
            sb.Append("<html>");
            sb.Append(HtmlHeader(style, viewportWidth));
            sb.Append("<body>");

            sb.Append(ConvertExtendedASCII(htmlSubString));
            sb.Append("</body></html>");

            return sb.ToString();
        }

        static Encoding GuessDownloadEncoding(WebResponse res)
        {
            try
            {
                string contentType = res.ContentType;
                if (contentType == null)
                    return null;

                // Splitting on ';', '=' and space turns "text/html; charset=utf-8" into
                // "text/html", "", "charset", "utf-8". The token after "charset" is then taken as
                // the encoding name. An unknown name throws inside GetEncoding, and execution
                // falls through to sniffing the body.
                string[] chartab = contentType.ToLower(System.Globalization.CultureInfo.InvariantCulture).Split(new char[] { ';', '=', ' ' });
                bool charsetFound = false;
                foreach (var s in chartab)
                {
                    if (s == "charset")
                        charsetFound = true;
                    else if (charsetFound)
                        return System.Text.Encoding.GetEncoding(s);
                }
            }
            catch (Exception)
            { }

            // This reads the first line of the body, such as an XML declaration with
            // encoding="ISO-8859-1". An empty body returns null.
            System.IO.StreamReader reader = new System.IO.StreamReader(res.GetResponseStream());
            string first = reader.ReadLine();
            if (first == null)
                return null;

            // Rewinds the response stream so ExtractResponse can read from the start. This
            // requires a seekable stream.
            res.GetResponseStream().Seek(0, System.IO.SeekOrigin.Begin);
            Regex regex = new Regex("encoding=\"(?<enco>[^\"]+)\"");
            var mt = regex.Match(first);
            if (mt.Success)
            {
                try
                {
                    return Encoding.GetEncoding(mt.Groups["enco"].Value);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }

        public static string ExtractResponse(HttpWebResponse res)
        {
            // A null response, or any status other than 200, gives null.
            if (res != null && res.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Encoding enc = GuessDownloadEncoding(res);
                string content;
                System.IO.Stream stream = res.GetResponseStream();

                if (enc == null)
                {
                    System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                    content = reader.ReadToEnd();
                }
                else
                {
                    // The buffer is sized from stream.Length, and the bytes are decoded with the
                    // guessed encoding.
                    byte[] data = new byte[stream.Length];
                    stream.Read(data, 0, (int)stream.Length);
                    content = enc.GetString(data, 0, data.Length);
                }
                return content;
            }
            else
            {
                return null;
            }
        }
    }

}
