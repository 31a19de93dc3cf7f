// Stand-in for the phone's UI thread: one thread with a SynchronizationContext that runs posted work
// in order. After each piece of work the phone updates which pages are on screen.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace StandInDevice
{
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        volatile bool running;

        public UiThread(Action afterEachWork)
        {
            thread = new Thread(() =>
            {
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
        /// running work here, and no thread-pool work (network replies, database calls) for a while.
        /// </summary>
        public void WaitIdle(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            var self = Thread.CurrentThread.IsThreadPoolThread ? 1 : 0;
            long completed = -1;
            for (int quiet = 0; quiet < 3;)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The UI thread did not come to rest.");
                Thread.Sleep(20);
                ThreadPool.GetMaxThreads(out var maxWorkers, out _);
                ThreadPool.GetAvailableThreads(out var freeWorkers, out _);
                var idle = queue.Count == 0 && !running && ThreadPool.PendingWorkItemCount == 0
                    && maxWorkers - freeWorkers <= self && ThreadPool.CompletedWorkItemCount == completed;
                completed = ThreadPool.CompletedWorkItemCount;
                quiet = idle ? quiet + 1 : 0;
            }
        }
    }
}
