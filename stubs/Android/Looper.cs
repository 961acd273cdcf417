// Stand-in for Android's main thread (Android.OS.Looper): the thread that calls Run is the UI
// thread for that call. Posted work (await continuations, dispatched actions) runs on it until
// the app is idle: nothing is queued, no HTTP request is in flight and, while an async handler is
// still running, nothing has been posted for a while. An exception that reaches it ends the app.
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(20);
        private static readonly TimeSpan QuietWhileRunning = TimeSpan.FromMilliseconds(300);

        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
        private int operations;
        private int httpRequests;

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>The exception that ended the app, if one did.</summary>
        public Exception Crash { get; private set; }

        private Looper()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatcher(this));
        }

        public bool IsMainThread => Current == this;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
            }
            else
            {
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs the action on the main thread, then the posted work until the app is idle.</summary>
        public void Run(Action action)
        {
            if (Crash != null)
            {
                throw new InvalidOperationException("The app has ended.", Crash);
            }
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                Execute(_ => action(), null);
                var timeout = TimeSpan.FromSeconds(60);
                var started = Stopwatch.StartNew();
                while (Crash == null)
                {
                    var wait = Volatile.Read(ref operations) > 0 ? QuietWhileRunning : Quiet;
                    if (queue.TryTake(out var work, wait))
                    {
                        Execute(work.Callback, work.State);
                    }
                    else if (Volatile.Read(ref httpRequests) == 0 || started.Elapsed > timeout)
                    {
                        break;
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
            if (Crash != null)
            {
                throw new InvalidOperationException("The app has ended: " + Crash.Message, Crash);
            }
        }

        private void Execute(SendOrPostCallback callback, object state)
        {
            try
            {
                callback(state);
            }
            catch (Exception ex)
            {
                Crash = ex;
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
                    Interlocked.Decrement(ref looper.httpRequests);
                    looper.Post(_ => { }, null);
                }
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }
    }
}
