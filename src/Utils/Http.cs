/*
 * Sends HTTP GET and POST requests with form, JSON or XML bodies. All requests share one static
 * cookie container, so cookies set by one response go out with later requests. Each call returns
 * true only for a 200 response, whose body is put into resp. The POST variants catch failures and
 * put the exception message into resp. getRequest lets the exception propagate. A positive chunk
 * makes the body be read in blocks of that many characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

namespace Utils
{
    public static class Http
    {
        private static CookieContainer cookies = new CookieContainer();
        private const string ctForm = "application/x-www-form-urlencoded";
        private const string ctXML = "text/xml; charset=utf-8";
        private const string ctJSon = "application/json";

        /// <summary>
        /// Joins form-encoded pairs as "key=value" with '&amp;'. A null form gives an empty body.
        /// </summary>
        private static string FormToString(Dictionary<string, string> form)
        {
            var l = new List<string>();
            if (form != null)
                foreach (var pair in form)
                {
                    // Both key and value are URL-encoded, e.g. a space becomes "+".
                    l.Add(WebUtility.UrlEncode(pair.Key) + "=" + WebUtility.UrlEncode(pair.Value));
                }
            return String.Join<string>("&", l);
        }

        private static bool response(HttpWebRequest req, ref string response, int chunk = 0)
        {
            bool normalReceive = false;
            var res = (HttpWebResponse)req.GetResponse();
            string content = "";
            // The reader decodes with the charset the response reports.
            var responseStream = new StreamReader(res.GetResponseStream(), Encoding.GetEncoding(res.CharacterSet));
            if (chunk <= 0) content = responseStream.ReadToEnd();
            else
            {
                content = "";
                var bts = new char[chunk];
                // ReadBlock returns 0 only at the end of the stream. With chunk 4 and a
                // 10-character body, blocks of 4, 4 and 2 are read, then 0 ends the loop.
                int readed = responseStream.ReadBlock(bts, 0, chunk);
                try
                {
                    while (readed > 0)
                    {
                        content += new string(bts, 0, readed);
                        bts = new char[chunk];
                        readed = responseStream.ReadBlock(bts, 0, chunk);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(content.Length.ToString() + "-" + string.Format("Exception: {0}", e.Message));
                    // A body cut short is no answer: the caller gets the error, not the part read.
                    res.Close();
                    throw;
                }
            }

            // A response with another status returns false and leaves the caller's string
            // untouched.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                normalReceive = true;
                response = content;
            }
            res.Close();

            return normalReceive;
        }

        private static bool post(string url, string contentType, string data, ref string resp, int chunk = 0)
        {
            bool normal = false;
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.CookieContainer = cookies;
            req.ContentType = contentType;
            try
            {
                byte[] byteArrayData = Encoding.UTF8.GetBytes(data);
                // The length is the UTF-8 byte count, not the character count, e.g. "é" adds 2.
                req.ContentLength = byteArrayData.Length;
                Stream requestStream = req.GetRequestStream();
                requestStream.Write(byteArrayData, 0, byteArrayData.Length);
                requestStream.Close();

                normal = response(req, ref resp, chunk);
            }
            catch (Exception e)
            {
                // The caller gets the exception text in place of a body.
                resp = e.Message;
                normal = false;
            }

            return normal;
        }

        public static bool postForm(string url, ref string resp, Dictionary<string, string> form, int chunk = 0)
        {
            return post(url, ctForm, FormToString(form), ref resp, chunk);
        }

        public static bool postJSon(string url, ref string resp, string json, int chunk = 0)
        {
            return post(url, ctJSon, json, ref resp, chunk);
        }

        public static bool postForm(string url, ref string resp, params string[] pp)
        {
            var form = new Dictionary<string, string>();
            // Arguments are key/value pairs. An empty or odd-length list sends an empty body. A
            // repeated key keeps its last value. chunk is not passed, so the whole body is read at
            // once.
            if (pp.Length > 0 && pp.Length % 2 == 0)
            {
                for (int i = 0; i < pp.Length; i += 2)
                    form[pp[i]] = pp[i + 1];
            }
            return post(url, ctForm, FormToString(form), ref resp);
        }

        public static bool postXML(string url, string xml, ref string resp, int chunk = 0)
        {
            return post(url, ctXML, xml, ref resp, chunk);
        }

        public static bool getRequest(string url, ref string resp, int chunk = 0)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "GET";
            req.CookieContainer = cookies;

            return response(req, ref resp, chunk);
        }
    }
}
