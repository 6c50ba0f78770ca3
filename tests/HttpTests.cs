using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Calls go to an HttpListener on 127.0.0.1 that answers each request with a Content-Length, the
    /// cookie seen=(its count of requests), and the request's method, content type and body; with
    /// the cookies it was sent on the path /cookie, and with status 500 on the path /fail.
    /// </summary>
    public class HttpTests : IDisposable
    {
        HttpListener listener_ = new HttpListener();
        string url_;
        int served_;

        public HttpTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url_ = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener_.Prefixes.Add(url_);
            listener_.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (listener_.IsListening)
                {
                    var ctx = listener_.GetContext();
                    var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var answer = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath == "/cookie" ? ctx.Request.Headers["Cookie"] + ""
                        : ctx.Request.HttpMethod + " " + ctx.Request.ContentType + " " + body);
                    ctx.Response.SetCookie(new Cookie("seen", (++served_).ToString(), "/"));
                    ctx.Response.ContentLength64 = answer.Length;
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }

        public void Dispose()
        {
            listener_.Close();
        }

        /// <summary>
        /// A server on 127.0.0.1 for one GET that answers in chunks and closes before the last one.
        /// </summary>
        static string CutServer()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            new Thread(() =>
            {
                using (var client = server.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    stream.Read(new byte[4096], 0, 4096);
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\n"
                        + "Transfer-Encoding: chunked\r\n\r\n8\r\nabcdefgh\r\n");
                    stream.Write(answer, 0, answer.Length);
                }
                server.Stop();
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
        }

        [Fact]
        public void J12_HttpCalls()
        {
            string resp = null;
            Assert.True(Http.postForm(url_, ref resp, new Dictionary<string, string> { { "a", "1+1" }, { "b", "rock & roll=%" } }));
            Assert.Equal("POST application/x-www-form-urlencoded a=1%2B1&b=rock+%26+roll%3D%25", resp);
            Assert.True(Http.postForm(url_, ref resp, "n", "v", "m", "w"));
            Assert.Equal("POST application/x-www-form-urlencoded n=v&m=w", resp);
            Assert.True(Http.postJSon(url_, ref resp, "{\"a\":1}", 4));
            Assert.Equal("POST application/json {\"a\":1}", resp);
            Assert.True(Http.postXML(url_, "<a/>", ref resp));
            Assert.Equal("POST text/xml; charset=utf-8 <a/>", resp);
            Assert.True(Http.getRequest(url_, ref resp));
            Assert.Equal("GET  ", resp);
            // the cookie of an earlier answer goes back with the next call
            Assert.True(Http.postForm(url_ + "cookie", ref resp));
            Assert.Equal("seen=5", resp);
            Assert.True(Http.getRequest(url_ + "cookie", ref resp));
            Assert.Equal("seen=6", resp);
        }

        [Fact]
        public void Http_ErrorStatus()
        {
            string resp = "unchanged";
            Assert.False(Http.postForm(url_ + "fail", ref resp, "a", "1"));
            Assert.Contains("500", resp);
            Assert.Throws<WebException>(() => Http.getRequest(url_ + "fail", ref resp));
            // a body that breaks off while it is read in blocks is an error, not a part of a body
            Assert.ThrowsAny<Exception>(() => Http.getRequest(CutServer(), ref resp, 4));
            Assert.Contains("500", resp);
        }
    }
}
