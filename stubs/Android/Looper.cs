// Stand-in for Android's main thread (Android.OS.Looper): one dedicated thread runs the posted
// work (await continuations, dispatched actions) in order. Run hands it an action and returns once
// the app is idle: nothing is queued or running, no HTTP request is in flight and nothing has been
// posted for a while (longer while an async handler is still under way). An exception that
// reaches the main thread ends the app.
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(20);
        private static readonly TimeSpan QuietWhileRunning = TimeSpan.FromMilliseconds(300);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
        private readonly Thread thread;
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long lastActivity;
        private int operations;
        private int httpRequests;
        private int running;

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>The exception that ended the app, if one did.</summary>
        public Exception Crash { get; private set; }

        private Looper()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatcher(this));
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref running);
            Touch();
            queue.Add((d, state));
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs the action on the main thread and waits until the app is idle.</summary>
        public void Run(Action action)
        {
            if (Crash != null)
            {
                throw new InvalidOperationException("The app has ended.", Crash);
            }
            Post(_ => action(), null);
            var started = clock.Elapsed;
            while (Crash == null && !IsIdle() && clock.Elapsed - started < Timeout)
            {
                Thread.Sleep(5);
            }
            if (Crash != null)
            {
                throw new InvalidOperationException("The app has ended: " + Crash.Message, Crash);
            }
        }

        private bool IsIdle()
        {
            var quiet = Volatile.Read(ref operations) > 0 ? QuietWhileRunning : Quiet;
            return Volatile.Read(ref running) == 0 && Volatile.Read(ref httpRequests) == 0
                && clock.ElapsedTicks - Interlocked.Read(ref lastActivity) > quiet.TotalSeconds * Stopwatch.Frequency;
        }

        private void Touch() => Interlocked.Exchange(ref lastActivity, clock.ElapsedTicks);

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    Crash ??= ex;
                }
                Touch();
                Interlocked.Decrement(ref running);
            }
        }

        private sealed class HttpWatcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private readonly Looper looper;

            public HttpWatcher(Looper looper) => this.looper = looper;

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key.EndsWith(".Start"))
                {
                    Interlocked.Increment(ref looper.httpRequests);
                }
                else if (value.Key.EndsWith(".Stop"))
                {
                    looper.Touch();
                    Interlocked.Decrement(ref looper.httpRequests);
                }
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }
    }
}
