using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Intuit.Dalvevik.Map.Helpers
{
    /// <summary>
    /// Keeps one running instance per user session and name. The first start owns a named mutex
    /// and listens on a named pipe; a later start finds the mutex taken, writes its command line
    /// to the pipe and stops. The running instance hands each received command line to the
    /// application's SignalExternalCommandLineArgs on its UI thread.
    /// </summary>
    public static class SingleInstance<TApplication>
        where TApplication : Application, ISingleInstanceApp
    {
        /// <summary>
        /// How long a later start waits for the running instance to accept its command line.
        /// </summary>
        private const int ConnectTimeoutMilliseconds = 5000;

        private static Mutex singleInstanceMutex;
        private static string pipeName;
        private static Thread listenerThread;
        private static volatile bool stopping;

        /// <summary>
        /// True for the first start (which from now on receives later starts' command lines);
        /// false when another instance runs, after this start's command line has been handed to
        /// it.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string applicationIdentifier = uniqueName + Environment.UserName;
            pipeName = applicationIdentifier + ":SingleInstancePipe";

            bool firstInstance;
            singleInstanceMutex = new Mutex(true, applicationIdentifier, out firstInstance);
            if (firstInstance)
            {
                stopping = false;
                listenerThread = new Thread(ListenForArguments) { IsBackground = true, Name = pipeName };
                listenerThread.Start();
            }
            else
            {
                // The first entry is the program's own path; the rest is what Main received.
                SignalFirstInstance(Environment.GetCommandLineArgs().Skip(1).ToList());
            }

            return firstInstance;
        }

        /// <summary>
        /// Stops listening and lets the next start become the first instance.
        /// </summary>
        public static void Cleanup()
        {
            stopping = true;
            if (listenerThread != null)
            {
                // A connection that ends at once wakes the listener so it can see the stop flag.
                SignalFirstInstance(new string[0]);
                listenerThread = null;
            }

            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private static void SignalFirstInstance(IList<string> args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeoutMilliseconds);
                    using (var writer = new StreamWriter(client))
                    {
                        foreach (string arg in args)
                        {
                            writer.WriteLine(arg);
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                // The running instance did not answer; this start's command line is dropped.
            }
            catch (IOException)
            {
            }
        }

        private static void ListenForArguments()
        {
            while (!stopping)
            {
                var args = new List<string>();
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.In))
                {
                    server.WaitForConnection();
                    using (var reader = new StreamReader(server))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            args.Add(line);
                        }
                    }
                }

                if (!stopping)
                {
                    DeliverArguments(args);
                }
            }
        }

        private static void DeliverArguments(IList<string> args)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return;
            }

            application.Dispatcher.BeginInvoke(new Action(() =>
            {
                var singleInstanceApp = application as TApplication;
                if (singleInstanceApp != null)
                {
                    singleInstanceApp.SignalExternalCommandLineArgs(args);
                }
            }));
        }
    }
}
