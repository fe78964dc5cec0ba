// Part of the stand-in for Forms' Android renderer: the app's main (UI) thread. A single-threaded
// SynchronizationContext that runs posted work and Device.StartTimer timers in turn, and counts
// pending async void operations and web requests out, so the screen can tell when the app is idle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public class UiLoop : SynchronizationContext
    {
        // Web requests out of this process, counted from HttpClient's own events: it writes RequestStart
        // on the caller's thread as a send begins and RequestStop once the response has been read.
        class Requests : EventListener
        {
            public static readonly Requests Out = new Requests();
            public int Count;
            public int Changes;

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart") Interlocked.Increment(ref Count);
                else if (e.EventName == "RequestStop") Interlocked.Decrement(ref Count);
                else return;
                Interlocked.Increment(ref Changes);
            }
        }

        class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback callback, object state, bool fromTimer)> queue = new Queue<(SendOrPostCallback, object, bool)>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        TimeSpan skipped;
        int operations;
        Thread thread;
        bool runningTimer;

        public UiLoop()
        {
            _ = Requests.Out;
        }

        /// <summary>How long pending async work may go quiet, with no web request out or just ended, before the app counts as idle.</summary>
        public TimeSpan QuietLimit { get; set; } = TimeSpan.FromSeconds(0.3);

        /// <summary>How long a web request may take before the app counts as idle all the same.</summary>
        public TimeSpan RequestLimit { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Called with each exception that escapes the app's code on this thread.</summary>
        public Action<Exception> Crashed { get; set; }

        public TimeSpan Now => clock.Elapsed + skipped;

        public bool IsInvokeRequired => thread != null && Thread.CurrentThread != thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state, runningTimer && !IsInvokeRequired));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (!IsInvokeRequired)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Due = Now + interval, Interval = interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs an action on this loop's thread, as the app's main thread.</summary>
        public void Run(Action action)
        {
            Post(_ => action(), null);
            RunUntilIdle();
        }

        /// <summary>Runs posted work and due timers until nothing is queued and no async operation is pending.</summary>
        public void RunUntilIdle()
        {
            Pump(() =>
            {
                TimeSpan lastWork = clock.Elapsed;
                int changes = -1;
                while (true)
                {
                    bool? ran = RunOne();
                    if (ran == true || changes != Volatile.Read(ref Requests.Out.Changes))
                    {
                        lastWork = clock.Elapsed;
                        changes = Volatile.Read(ref Requests.Out.Changes);
                    }
                    if (ran != null)
                        continue;
                    TimeSpan limit = Volatile.Read(ref Requests.Out.Count) > 0 ? RequestLimit : QuietLimit;
                    if (Volatile.Read(ref operations) <= 0 || clock.Elapsed - lastWork >= limit)
                        return;
                    WaitForWork(limit - (clock.Elapsed - lastWork) < QuietLimit ? limit - (clock.Elapsed - lastWork) : QuietLimit);
                }
            });
        }

        /// <summary>Lets the given time pass on the app's clock; while the app is idle the clock skips ahead to the next timer.</summary>
        public void Wait(TimeSpan span)
        {
            TimeSpan deadline = Now + span;
            Pump(() =>
            {
                while (Now < deadline)
                {
                    if (RunOne() != null)
                        continue;
                    TimeSpan next = NextTimerDue() ?? deadline;
                    if (next > deadline) next = deadline;
                    if (Volatile.Read(ref operations) <= 0)
                    {
                        if (next > Now) skipped += next - Now;
                    }
                    else
                    {
                        WaitForWork(next - Now);
                    }
                }
            });
            RunUntilIdle();
        }

        void Pump(Action body)
        {
            SynchronizationContext previous = Current;
            Thread previousThread = thread;
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                body();
            }
            finally
            {
                SetSynchronizationContext(previous);
                thread = previousThread;
            }
        }

        TimeSpan? NextTimerDue()
        {
            lock (gate)
            {
                return timers.Count == 0 ? (TimeSpan?)null : timers.Min(t => t.Due);
            }
        }

        void WaitForWork(TimeSpan limit)
        {
            lock (gate)
            {
                if (queue.Count > 0) return;
                TimeSpan? next = timers.Count == 0 ? (TimeSpan?)null : timers.Min(t => t.Due) - Now;
                if (next.HasValue && next.Value < limit) limit = next.Value;
                if (limit > TimeSpan.Zero)
                    Monitor.Wait(gate, limit);
            }
        }

        /// <summary>Runs one piece of posted work (true), or a due timer or work it posted (false); null when there is none.</summary>
        bool? RunOne()
        {
            SendOrPostCallback callback = null;
            object state = null;
            Timer timer = null;
            bool fromTimer = true;
            lock (gate)
            {
                if (queue.Count > 0)
                {
                    (callback, state, fromTimer) = queue.Dequeue();
                }
                else
                {
                    timer = timers.Where(t => t.Due <= Now).OrderBy(t => t.Due).FirstOrDefault();
                    if (timer == null) return null;
                    timers.Remove(timer);
                }
            }
            runningTimer = fromTimer;
            try
            {
                if (callback != null)
                {
                    callback(state);
                }
                else if (timer.Callback())
                {
                    lock (gate)
                    {
                        timer.Due += timer.Interval;
                        timers.Add(timer);
                    }
                }
            }
            catch (Exception e)
            {
                Crashed?.Invoke(e);
            }
            finally
            {
                runningTimer = false;
            }
            return !fromTimer;
        }
    }
}
