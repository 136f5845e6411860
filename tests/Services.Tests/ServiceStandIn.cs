using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Services.Tests
{
    /// <summary>
    /// Stands in for the customer services the 023 clients call (subscriptions, subscription health,
    /// alerts, client configuration, the data platform): listens on 127.0.0.1 only and answers each
    /// path with what the test set for it; with nothing set, the subscription and alert paths answer
    /// unpaid (no subscription, no alert). Request bodies are kept per path. Any other path (sign-in,
    /// token, user profile) is passed on to the authorization server stand-in.
    /// </summary>
    internal sealed class ServiceStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread serverThread;
        private readonly Uri forwardTo;
        private readonly Dictionary<string, KeyValuePair<int, string>> answers = new Dictionary<string, KeyValuePair<int, string>>();
        private readonly Dictionary<string, List<string>> received = new Dictionary<string, List<string>>();

        public ServiceStandIn(Uri forwardTo)
        {
            this.forwardTo = forwardTo;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Reset();
            serverThread = new Thread(Serve) { IsBackground = true };
            serverThread.Start();
        }

        public string BaseUrl { get; private set; }

        /// <summary>Back to unpaid: no subscriptions, no alerts, no configuration; nothing received.</summary>
        public void Reset()
        {
            lock (answers)
            {
                answers.Clear();
                received.Clear();
                Answer("/subscriptions", 200, "[]");
                Answer("/subscriptions/subscriptions-and-payment", 200, "[]");
                Answer("/alert/alerts", 200, "{}");
                Answer("/client-configurations", 200, "{\"resources\":[]}");
                Answer("/dataplatform", 200, "");
            }
        }

        public void Answer(string path, int status, string body)
        {
            lock (answers)
            {
                answers[path] = new KeyValuePair<int, string>(status, body);
            }
        }

        public List<string> Received(string path)
        {
            lock (answers)
            {
                List<string> bodies;
                return received.TryGetValue(path, out bodies) ? new List<string>(bodies) : new List<string>();
            }
        }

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

                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            KeyValuePair<int, string> answer;
            lock (answers)
            {
                if (!answers.TryGetValue(path, out answer))
                {
                    Forward(context, body);
                    return;
                }
                if (!received.ContainsKey(path))
                {
                    received[path] = new List<string>();
                }
                received[path].Add(body);
            }
            Write(context.Response, answer.Key, answer.Value, "application/json");
        }

        private void Forward(HttpListenerContext context, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(forwardTo, context.Request.Url.PathAndQuery.TrimStart('/')));
            request.Method = context.Request.HttpMethod;
            request.AllowAutoRedirect = false;
            if (context.Request.Headers["Authorization"] != null)
            {
                request.Headers["Authorization"] = context.Request.Headers["Authorization"];
            }
            if (request.Method != "GET")
            {
                request.ContentType = context.Request.ContentType;
                byte[] content = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Write(context.Response, (int)response.StatusCode, reader.ReadToEnd(), response.ContentType);
            }
        }

        private static void Write(HttpListenerResponse response, int status, string body, string contentType)
        {
            byte[] content = Encoding.UTF8.GetBytes(body ?? string.Empty);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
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
