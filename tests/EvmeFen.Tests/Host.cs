using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Xunit;

// The features keep process-wide state (IoC, singletons, files under CommonApplicationData).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvmeFen.Tests
{
    /// <summary>
    /// An interface the host program or the services implement, answering each call from the given
    /// function (by method name); calls it does not know return the type's default.
    /// </summary>
    internal sealed class Plain<T> : RealProxy
    {
        private readonly Func<string, object[], object> answer;

        private Plain(Func<string, object[], object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        static Plain()
        {
            // The host interfaces name WPF's message box enums; Mono has no PresentationFramework,
            // so a proxy of them needs those two enums from somewhere.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                if (!e.Name.StartsWith("PresentationFramework,", StringComparison.Ordinal))
                {
                    return null;
                }
                AssemblyBuilder wpf = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework") { Version = new Version(4, 0, 0, 0) }, AssemblyBuilderAccess.Run);
                ModuleBuilder module = wpf.DefineDynamicModule("PresentationFramework");
                module.DefineEnum("System.Windows.MessageBoxButton", TypeAttributes.Public, typeof(int)).CreateType();
                module.DefineEnum("System.Windows.MessageBoxImage", TypeAttributes.Public, typeof(int)).CreateType();
                return wpf;
            };
        }

        public static T Of(Func<string, object[], object> answer)
        {
            return (T)new Plain<T>(answer).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object result = answer(method.Name, call.Args);
            if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                result = Activator.CreateInstance(method.ReturnType);
            }
            return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// A data service stand-in on 127.0.0.1: answers a GET of a known path and query with its JSON
    /// (404 otherwise) and records the requests it saw. Serves until disposed.
    /// </summary>
    internal sealed class ServiceStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();

        public ServiceStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseUrl { get; private set; }

        public List<string> Requests { get; } = new List<string>();

        public void Answer(string pathAndQuery, string json)
        {
            lock (answers)
            {
                answers[pathAndQuery] = json;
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
                string key = context.Request.Url.PathAndQuery;
                string json;
                lock (answers)
                {
                    Requests.Add(context.Request.HttpMethod + " " + key);
                    answers.TryGetValue(key, out json);
                }
                context.Response.StatusCode = json == null ? 404 : 200;
                byte[] body = Encoding.UTF8.GetBytes(json ?? string.Empty);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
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
