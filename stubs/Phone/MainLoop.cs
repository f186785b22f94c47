// Part of the phone stand-in: the phone's UI thread. One thread runs what is posted to it and the
// timers that fall due, as their SynchronizationContext, so the pages' async continuations come
// back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelmeNo.Phone
{
    public class MainLoop : SynchronizationContext
    {
        class Timer
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        /// <summary>Counts the web requests in flight, whose answers the app still waits for.</summary>
        class Requests : EventListener
        {
            public int InFlight;

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref InFlight);
                else if (e.EventName == "RequestStop")
                    Interlocked.Decrement(ref InFlight);
            }
        }

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Thread thread;
        readonly Action<Exception> crashed;
        readonly Requests requests = new Requests();
        DateTime lastRun = DateTime.UtcNow;
        bool running, stopped;
        int operations;

        public MainLoop(Action<Exception> crashed)
        {
            this.crashed = crashed;
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        // async void methods started on this thread count here until they end.
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void Enqueue(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        public T Invoke<T>(Func<T> function)
        {
            if (IsMainThread)
                return function();
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until nothing is queued, no timer is pending, no async operation or web request is
        /// running (unless the app waits for the user) and nothing has run for half a second.
        /// </summary>
        public void WaitIdle(Func<bool> waitingForUser, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end)
            {
                lock (gate)
                {
                    if (queue.Count == 0 && timers.Count == 0 && !running
                        && DateTime.UtcNow - lastRun >= TimeSpan.FromMilliseconds(500)
                        && ((Volatile.Read(ref operations) <= 0 && Volatile.Read(ref requests.InFlight) <= 0) || waitingForUser()))
                        return;
                }
                Thread.Sleep(50);
            }
        }

        public void Stop()
        {
            requests.Dispose();
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                lock (gate)
                {
                    while (work == null)
                    {
                        if (stopped)
                            return;
                        var now = DateTime.UtcNow;
                        var timer = timers.OrderBy(t => t.Due).FirstOrDefault();
                        if (queue.Count > 0)
                            work = queue.Dequeue();
                        else if (timer != null && timer.Due <= now)
                        {
                            timers.Remove(timer);
                            work = () =>
                            {
                                if (timer.Callback())
                                    StartTimer(timer.Interval, timer.Callback);
                            };
                        }
                        else
                            Monitor.Wait(gate, timer == null ? Timeout.InfiniteTimeSpan : timer.Due - now);
                    }
                    running = true;
                }
                // An exception from queued work or a timer goes to crashed and the loop keeps
                // running, unlike Android, where an exception left unhandled on the main thread
                // ends the app.
                try { work(); }
                catch (Exception ex) { crashed(ex); }
                lock (gate)
                {
                    running = false;
                    lastRun = DateTime.UtcNow;
                }
            }
        }
    }
}
