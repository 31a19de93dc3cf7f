// Stand-in for the phone's UI thread: one thread with a SynchronizationContext that runs posted work
// in order. After each piece of work the phone updates which pages are on screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.Threading;

namespace StandInDevice
{
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        volatile bool running;
        int workElsewhere;
        int requests;

        /// <summary>
        /// Set on this thread, so it flows into all work that starts from here: each other thread
        /// that picks such work up, and each web request made by it, is counted until it is done.
        /// </summary>
        readonly AsyncLocal<bool> fromUi;
        readonly RequestCounter requestCounter;

        public UiThread(Action afterEachWork)
        {
            fromUi = new AsyncLocal<bool>(change =>
            {
                if (change.ThreadContextChanged && !IsCurrent && change.CurrentValue != change.PreviousValue)
                    Interlocked.Add(ref workElsewhere, change.CurrentValue ? 1 : -1);
            });
            requestCounter = new RequestCounter(this);
            thread = new Thread(() =>
            {
                fromUi.Value = true;
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    running = true;
                    try
                    {
                        work();
                        afterEachWork();
                    }
                    catch (Exception ex)
                    {
                        Phone.Record(Phone.Crashes, "unhandled exception: " + ex);
                    }
                    running = false;
                }
            }) { IsBackground = true, Name = "UI thread" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
                Run(() => d(state));
        }

        /// <summary>Runs the work on this thread and waits for it; its exception is thrown here.</summary>
        public void Run(Action work)
        {
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { work(); }
                    catch (Exception ex) { failure = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (failure != null)
                throw new AggregateException(failure);
        }

        /// <summary>
        /// Waits until this thread has no work left and nothing it awaits is pending: no queued or
        /// running work here, no work that it started running on other threads, and no web request
        /// of its waiting for an answer, for five looks in a row.
        /// </summary>
        public void WaitIdle(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            for (int quiet = 0; quiet < 5;)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The UI thread did not come to rest.");
                Thread.Sleep(20);
                var idle = queue.Count == 0 && !running && Volatile.Read(ref workElsewhere) == 0 && Volatile.Read(ref requests) == 0;
                quiet = idle ? quiet + 1 : 0;
            }
        }

        /// <summary>Counts the web requests made from here, from their start until their answer is read.</summary>
        class RequestCounter : EventListener
        {
            readonly UiThread owner;

            public RequestCounter(UiThread owner)
            {
                this.owner = owner;
                EventSourceCreated += (s, e) =>
                {
                    if (e.EventSource.Name == "System.Net.Http")
                        EnableEvents(e.EventSource, EventLevel.Informational);
                };
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (owner?.fromUi.Value == true && (e.EventName == "RequestStart" || e.EventName == "RequestStop"))
                    Interlocked.Add(ref owner.requests, e.EventName == "RequestStart" ? 1 : -1);
            }
        }
    }
}
