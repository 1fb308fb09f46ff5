using System;
using System.IO;
using System.IO.Pipes;
using System.Reactive;
using System.Reactive.Subjects;
using System.Text;
using System.Threading;
using Mars.Common;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core.Twain
{
    /// <summary>
    /// The program's side of TWAIN: a TWAIN data source (an image editor's "Acquire") connects to the named pipe,
    /// asks for an image with <see cref="TwainServer.AcquireRequest"/> and waits; the image's file path is its answer.
    /// </summary>
    public interface ITwainServer
    {
        /// <summary>A source is connected and waits for an image.</summary>
        bool IsWaiting { get; }

        /// <summary>Raised when a source starts or stops waiting.</summary>
        IObservable<bool> Waiting { get; }

        /// <summary>Raised (on the pipe's thread) when a waiting source went away without its image.</summary>
        IObservable<Unit> SourceLost { get; }

        /// <summary>Listens on the pipe for sources, one at a time.</summary>
        void Start();

        /// <summary>Stops listening; a waiting source is left without an image.</summary>
        void Stop();

        /// <summary>Hands the image file to the waiting source and ends the session; false when no source takes it.</summary>
        bool Send(string imageFilePath);
    }

    /// <summary>
    /// One source at a time: a background thread serves the pipe, while Send and Stop come from
    /// other threads.
    /// </summary>
    [ServiceMeta(Shared = true)]
    public class TwainServer : ITwainServer, IService, IDisposable
    {
        public const string AcquireRequest = "ACQUIRE";

        /// <summary>
        /// Guards pipe and session between the pipe thread and the callers of Send, Stop and
        /// IsWaiting.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly Subject<bool> waiting = new Subject<bool>();
        private readonly Subject<Unit> sourceLost = new Subject<Unit>();
        private readonly string pipeName;
        private NamedPipeServerStream pipe;
        private Stream session; // the pipe while a source waits
        /// <summary>
        /// Read without the lock by the loop and after the session ends.
        /// </summary>
        private volatile bool stopped;

        public TwainServer(ApplicationInformation applicationInformation)
        {
            pipeName = new PipeName(applicationInformation).Get();
        }

        public bool IsWaiting
        {
            get
            {
                lock (syncRoot)
                {
                    return session != null;
                }
            }
        }

        public IObservable<bool> Waiting
        {
            get { return waiting; }
        }

        public IObservable<Unit> SourceLost
        {
            get { return sourceLost; }
        }

        public void Start()
        {
            // A background thread, so it does not keep the process alive.
            new Thread(Listen) { IsBackground = true, Name = "TWAIN" }.Start();
        }

        private void Listen()
        {
            while (!stopped)
            {
                try
                {
                    Serve();
                }
                catch (Exception e)
                {
                    // After Stop, disposing the pipe makes the wait throw, and that is not logged;
                    // other errors wait a second so a failing pipe does not spin.
                    if (!stopped)
                    {
                        Log.ErrorFormat("TWAIN pipe {0}: {1}", pipeName, e.Message);
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        private void Serve()
        {
            // One instance allowed, so a second source cannot connect until this session ends; a
            // fresh pipe is made for every connection.
            using (var stream = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            {
                lock (syncRoot)
                {
                    // Checked under the same lock Stop uses, so a pipe made after Stop is never
                    // waited on.
                    if (stopped)
                    {
                        return;
                    }
                    pipe = stream;
                }
                stream.WaitForConnection();
                var reader = new StreamReader(stream);
                // Any other first line, or a closed connection (null), ends this connection
                // without a session.
                if (reader.ReadLine() != AcquireRequest)
                {
                    return;
                }
                Log.Info("A TWAIN source waits for an image");
                lock (syncRoot)
                {
                    session = stream;
                }
                // Raised outside the lock, on the pipe thread.
                waiting.OnNext(true);

                // returns when the source goes away, which it does after it got its image
                reader.ReadLine();
                bool lost;
                lock (syncRoot)
                {
                    // Send clears the session before writing, so a session still set here means no
                    // image was sent.
                    lost = session != null;
                    session = null;
                }
                // Nothing is raised after Stop.
                if (lost && !stopped)
                {
                    Log.Error("The TWAIN source went away without an image");
                    waiting.OnNext(false);
                    sourceLost.OnNext(Unit.Default);
                }
            }
        }

        public bool Send(string imageFilePath)
        {
            Stream stream;
            lock (syncRoot)
            {
                // Taken and cleared under the lock, so only one of Send and the pipe thread claims
                // the session; a second Send returns false.
                stream = session;
                session = null;
            }
            if (stream == null)
            {
                return false;
            }
            // Raised before writing, so it is raised even when the write then fails.
            waiting.OnNext(false);
            try
            {
                // The path goes as one UTF-8 line ended by a newline.
                var line = Encoding.UTF8.GetBytes(imageFilePath + "\n");
                stream.Write(line, 0, line.Length);
                stream.Flush();
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                Log.ErrorFormat("The TWAIN source cannot take the image: {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Does not wait for the pipe thread to end.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                stopped = true;
                if (pipe != null)
                {
                    pipe.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
