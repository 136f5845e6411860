using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// application's SignalExternalCommandLineArgs on its UI thread. A process holds one instance:
    /// the WPF shell's start (SingleInstance&lt;TApplication&gt;) and the native host's
    /// (InitializeQuicken, through the bridge) share it.
    /// </summary>
    public class SingleInstance
    {
        /// <summary>
        /// How long a later start waits for the running instance to accept its command line.
        /// </summary>
        private const int ConnectTimeoutMilliseconds = 5000;

        private Mutex singleInstanceMutex;
        private string pipeName;
        private Thread listenerThread;
        private volatile bool stopping;

        public static SingleInstance Instance { get; } = new SingleInstance();

        /// <summary>
        /// The native host's check at its start, under the running program's name (its process
        /// name; the shell's own start uses the same name): true for the first instance, and for a
        /// process that already is it.
        /// </summary>
        public bool InitializeQuicken()
        {
            return InitializeAsFirstInstance(Process.GetCurrentProcess().ProcessName);
        }

        /// <summary>
        /// True for the first start (which from now on receives later starts' command lines);
        /// false when another instance runs, after this start's command line has been handed to
        /// it.
        /// </summary>
        public bool InitializeAsFirstInstance(string uniqueName)
        {
            if (singleInstanceMutex != null)
            {
                return true;
            }

            string applicationIdentifier = uniqueName + Environment.UserName;
            pipeName = applicationIdentifier + ":SingleInstancePipe";

            bool firstInstance;
            Mutex mutex = new Mutex(true, applicationIdentifier, out firstInstance);
            if (firstInstance)
            {
                singleInstanceMutex = mutex;
                stopping = false;
                listenerThread = new Thread(ListenForArguments) { IsBackground = true, Name = pipeName };
                listenerThread.Start();
            }
            else
            {
                mutex.Close();
                // The first entry is the program's own path; the rest is what Main received.
                SignalFirstInstance(Environment.GetCommandLineArgs().Skip(1).ToList());
            }

            return firstInstance;
        }

        /// <summary>
        /// Stops listening and lets the next start become the first instance.
        /// </summary>
        public void Cleanup()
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
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private void SignalFirstInstance(IList<string> args)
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

        private void ListenForArguments()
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
                var singleInstanceApp = application as ISingleInstanceApp;
                if (singleInstanceApp != null)
                {
                    singleInstanceApp.SignalExternalCommandLineArgs(args);
                }
            }));
        }
    }

    /// <summary>
    /// The shell's start: the process's single instance (SingleInstance.Instance), for an
    /// application that takes later starts' command lines.
    /// </summary>
    public static class SingleInstance<TApplication>
        where TApplication : Application, ISingleInstanceApp
    {
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            return SingleInstance.Instance.InitializeAsFirstInstance(uniqueName);
        }

        public static void Cleanup()
        {
            SingleInstance.Instance.Cleanup();
        }
    }
}
