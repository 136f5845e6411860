using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;
using QuickenIoC = Intuit.Dalvevik.Quicken.Interface.IoC;

namespace Framework.Tests
{
    [Collection("IoC")]
    public class WebResponseTests
    {
        private class ErrorReport : IErrorReport
        {
            public string Last;
            public void LogData(string LogString, logType log) { Last = LogString; }
        }

        /// <summary>
        /// A server on 127.0.0.1 that answers each request with its method and body.
        /// </summary>
        private static HttpListener StartEchoServer(out string address)
        {
            var random = new Random();
            for (int attempt = 0; ; attempt++)
            {
                address = "http://127.0.0.1:" + random.Next(20000, 60000) + "/";
                var listener = new HttpListener();
                listener.Prefixes.Add(address);
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    continue;
                }
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = listener.GetContext(); } catch { return; }
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        byte[] reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + ":" + body);
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });
                return listener;
            }
        }

        private static Endpoint MakeEndpoint(string address, string method)
        {
            return new Endpoint
            {
                Address = address,
                BasicHttpBinding = new BasicHttpBindingType { Method = method, Timeout = 10000, CustomHeaders = new string[0] }
            };
        }

        [Fact]
        public void GetAndPost_ReachTheServer_AndReturnItsAnswer()
        {
            var report = new ErrorReport();
            QuickenIoC.Register(IErrorReport_Field.name, report);
            string address;
            var server = StartEchoServer(out address);
            try
            {
                var web = new Garmevo.Interface.Net.WebResponse();

                WebResult get = web.GetResponse(MakeEndpoint(address + "items", "get"));
                Assert.Equal("GET:", get.Response);
                Assert.Equal(HttpStatusCode.OK, get.HttpStatusCode);

                WebResult post = web.GetPostResponse(MakeEndpoint(address + "items", "POST"), "a=1", Encoding.UTF8);
                Assert.Equal("POST:a=1", post.Response);

                WebResult missing = web.GetResponse(MakeEndpoint(address + "missing", "GET"));
                Assert.Equal((WebExceptionStatus)404, missing.StatusCode);
                Assert.Equal("GET:", missing.Response);
                Assert.Null(report.Last);
            }
            finally
            {
                server.Close();
                QuickenIoC.UnRegister<IErrorReport>(IErrorReport_Field.name);
            }
        }
    }
}
