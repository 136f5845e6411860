using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Tests.Shared;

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
        private readonly HttpStandIn server = new HttpStandIn();
        private readonly Uri forwardTo;
        private readonly Dictionary<string, KeyValuePair<int, string>> answers = new Dictionary<string, KeyValuePair<int, string>>();
        private readonly Dictionary<string, List<string>> received = new Dictionary<string, List<string>>();

        public ServiceStandIn(Uri forwardTo)
        {
            this.forwardTo = forwardTo;
            Reset();
            server.Answer = Handle;
        }

        public string BaseUrl { get { return server.BaseUrl; } }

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

        private HttpStandIn.Reply Handle(HttpStandIn.Request request)
        {
            string path = request.Path.TrimEnd('/');
            string body = request.Text;

            KeyValuePair<int, string> answer;
            lock (answers)
            {
                if (!answers.TryGetValue(path, out answer))
                {
                    return Forward(request, body);
                }
                if (!received.ContainsKey(path))
                {
                    received[path] = new List<string>();
                }
                received[path].Add(body);
            }
            return HttpStandIn.Reply.Text(answer.Key, answer.Value);
        }

        private HttpStandIn.Reply Forward(HttpStandIn.Request incoming, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(forwardTo, incoming.PathAndQuery.TrimStart('/')));
            request.Method = incoming.Method;
            request.AllowAutoRedirect = false;
            if (incoming.Headers["Authorization"] != null)
            {
                request.Headers["Authorization"] = incoming.Headers["Authorization"];
            }
            if (request.Method != "GET")
            {
                request.ContentType = incoming.Headers["Content-Type"];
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
                return HttpStandIn.Reply.Text((int)response.StatusCode, reader.ReadToEnd(), response.ContentType);
            }
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
