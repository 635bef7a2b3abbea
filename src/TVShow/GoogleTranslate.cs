/*
 * Sends text to a translation web endpoint as a form-encoded POST and hands the translated text to
 * a callback. Control runs through three nested asynchronous stages: open the request stream,
 * write the body, then read and parse the response. Each stage has its own catch that calls the
 * optional failure callback, because an exception thrown inside an asynchronous lambda would not
 * reach the outer try. Both callbacks run on whatever thread completes the request, not
 * necessarily the UI thread.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace TVShow
{
    public class GoogleTranslate
    {

        public static void Translate(string text, string fromlang, string tolang, Action<string> callback, Action callbackFailed = null)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(new Uri("http://translate.google.com/translate_a/t"));
                // Only the text is URL-encoded; the language codes are inserted as given, so they
                // must already be URL-safe.
                string post = string.Format("text={0}&client=en&ie=UTF-8&oe=UTF-8&sl={1}&tl={2}", HttpUtility.UrlEncode(text), fromlang,tolang);

                req.Method = "POST";
                req.Headers["X-HTTP-Method-Override"] = "GET";
                req.AllowReadStreamBuffering = true;


                req.BeginGetRequestStream((iar) =>
                {
                    try
                    {
                        Stream stream = req.EndGetRequestStream(iar);

                        // '	Convert the postData to a Byte array..
                        byte[] postBuffer = Encoding.UTF8.GetBytes(post);

                        // '	Write the postData Byte array to the stream and close the connection..
                        stream.Write(postBuffer, 0, postBuffer.Length);
                        // Closing the stream ends the request body, and the response is requested
                        // only after that.
                        stream.Close();



                        // '	Asynchronously get the response to the request we just created.
                        req.BeginGetResponse((iarResp) =>
                        {
                            try
                            {
                                using (HttpWebResponse resp = req.EndGetResponse(iarResp) as HttpWebResponse)
                                using (TextReader trResp = new StreamReader(resp.GetResponseStream()))
                                {
                                    string end = trResp.ReadToEnd();
                                    // Each match lazily captures one translated segment up to the
                                    // following "orig" key, and the segments are joined in order.
                                    // For example, {"trans":"Hola","orig":...} followed by
                                    // {"trans":" mundo","orig":...} yields "Hola mundo". Escaped
                                    // "\n" sequences become real line breaks, while other escapes
                                    // stay as written. With no matches the callback receives an
                                    // empty string.
                                    Regex rg = new Regex("{\"trans\":\"(?<trad>.*?)\",\"orig\"");
                                    var ms = rg.Matches(end);
                                    
                                    string translate = "";
                                    foreach (Match mt in ms)
                                    {
                                        string grp = mt.Groups["trad"].Value.Replace("\\n","\n");
                                        translate += grp;
                                    }
                                    
                                    // An exception thrown by the callback itself is caught below
                                    // as well and reported through callbackFailed.
                                    callback(translate);
                                }
                            }
                            catch
                            {
                                if (callbackFailed != null)
                                    callbackFailed();
                            }



                        }, null);
                    }
                    catch
                    {
                        if (callbackFailed != null)
                            callbackFailed();
                    }

                }, null);




            }
            catch
            {
                if (callbackFailed != null)
                    callbackFailed();
            }

        }
    }
}
