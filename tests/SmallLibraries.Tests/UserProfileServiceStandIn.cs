using System;
using System.Collections.Generic;
using Tests.Shared;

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
        private readonly HttpStandIn server = new HttpStandIn();
        private readonly Dictionary<string, string> documents = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> emailLists = new Dictionary<string, List<string>>();

        public UserProfileServiceStandIn()
        {
            server.Answer = Answer;
        }

        public string BaseUrl { get { return server.BaseUrl; } }

        private HttpStandIn.Reply Answer(HttpStandIn.Request request)
        {
            string path = request.Path;
            string body = request.Text;

            string answer = null;
            int status = 200;
            lock (documents)
            {
                switch (request.Method)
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
            return HttpStandIn.Reply.Text(status, answer);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
