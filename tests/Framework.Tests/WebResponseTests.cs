using System;
using System.Net;
using System.Text;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Tests.Shared;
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
        private static HttpStandIn StartEchoServer(out string address)
        {
            var server = new HttpStandIn();
            server.Answer = request => HttpStandIn.Reply.Text(request.Path == "/missing" ? 404 : 200, request.Method + ":" + request.Text, null);
            address = server.BaseUrl + "/";
            return server;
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
                server.Dispose();
                QuickenIoC.UnRegister<IErrorReport>(IErrorReport_Field.name);
            }
        }
    }
}
