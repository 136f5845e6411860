using System;
using System.Collections.Generic;
using System.IO;
using Tests.Shared;
using Xunit;

// The features keep process-wide state (IoC, singletons, files under CommonApplicationData).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvmeFen.Tests
{
    /// <summary>
    /// A data service stand-in on 127.0.0.1: answers a GET of a known path and query with its JSON
    /// (404 otherwise) and records the requests it saw. Serves until disposed.
    /// </summary>
    internal sealed class ServiceStandIn : IDisposable
    {
        private readonly HttpStandIn server = new HttpStandIn();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();

        public ServiceStandIn()
        {
            server.Answer = request =>
            {
                string json;
                lock (answers)
                {
                    Requests.Add(request.Method + " " + request.PathAndQuery);
                    answers.TryGetValue(request.PathAndQuery, out json);
                }
                return HttpStandIn.Reply.Text(json == null ? 404 : 200, json);
            };
        }

        public string BaseUrl { get { return server.BaseUrl; } }

        public List<string> Requests { get; } = new List<string>();

        public void Answer(string pathAndQuery, string json)
        {
            lock (answers)
            {
                answers[pathAndQuery] = json;
            }
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// Files the features read under CommonApplicationData (/usr/share under Mono); each is removed
    /// when the test ends.
    /// </summary>
    internal sealed class CommonAppDataFiles : IDisposable
    {
        private readonly List<string> made = new List<string>();
        private readonly bool rootExisted = Directory.Exists(Root);

        public static string Root
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garmevo"); }
        }

        public void Write(string relativePath, params string[] lines)
        {
            string path = Path.Combine(Root, relativePath.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
            made.Add(path);
        }

        public void Dispose()
        {
            if (!rootExisted && made.Count > 0)
            {
                Directory.Delete(Root, true);
                return;
            }
            foreach (string path in made)
            {
                File.Delete(path);
            }
        }
    }
}
