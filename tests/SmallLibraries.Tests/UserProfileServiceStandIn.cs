using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmallLibraries.Tests
{
    /// <summary>
    /// Stands in for the user profile service: listens on 127.0.0.1 only, keeps each JSON document
    /// PUT or POSTed under its path and answers GETs with it (404 when none), DELETE removes it.
    /// Addresses POSTed to an e-mail collection (.../emails) are kept as its EmailList.
    /// Serves until disposed.
    /// </summary>
    internal sealed class UserProfileServiceStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> documents = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> emailLists = new Dictionary<string, List<string>>();
        private readonly Thread serverThread;

        public UserProfileServiceStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            serverThread = new Thread(Serve) { IsBackground = true };
            serverThread.Start();
        }

        public string BaseUrl { get; private set; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            string answer = null;
            int status = 200;
            lock (documents)
            {
                switch (context.Request.HttpMethod)
                {
                    case "POST" when path.EndsWith("/emails"):
                        // An address POSTed to the e-mail collection joins its list, which a GET answers.
                        List<string> emails;
                        if (!emailLists.TryGetValue(path, out emails))
                        {
                            emailLists[path] = emails = new List<string>();
                        }
                        emails.Add(body);
                        documents[path] = "{\"EmailList\":[" + string.Join(",", emails) + "]}";
                        answer = body;
                        break;
                    case "PUT":
                    case "POST":
                        documents[path] = body;
                        answer = body;
                        break;
                    case "GET":
                        if (!documents.TryGetValue(path, out answer))
                        {
                            status = 404;
                        }
                        break;
                    case "DELETE":
                        status = documents.Remove(path) ? 204 : 404;
                        break;
                    default:
                        status = 405;
                        break;
                }
            }

            context.Response.StatusCode = status;
            byte[] content = Encoding.UTF8.GetBytes(answer ?? string.Empty);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
            serverThread.Join(5000);
        }
    }
}
