// Stand-in for Android's UI Looper: one main thread with its own SynchronizationContext and queue.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.Stubs
{
    public sealed partial class UiThread : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(Action action, bool counts)> queue = new Queue<(Action, bool)>();
        readonly Thread thread;
        readonly Action<Exception> uncaught;
        bool busy, stopped;
        long executed;

        public UiThread(Action<Exception> uncaught)
        {
            this.uncaught = uncaught;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;
        public bool IsStopped => stopped;
        /// <summary>Called after each work item that leaves the queue empty (e.g. the lifecycle renderer).</summary>
        public event Action Idle;
        /// <summary>Number of work items run so far.</summary>
        public long Executed => Interlocked.Read(ref executed);

        public void Post(Action action) => Enqueue(action, true);

        /// <summary>Posts a look at the app's state (e.g. reading the screen) that does not count as the app doing something.</summary>
        public void PostProbe(Action action) => Enqueue(action, false);

        void Enqueue(Action action, bool counts)
        {
            lock (gate)
            {
                // Once stopped, posts are dropped without any sign, whereas Android's Handler.post
                // returns false when its looper has quit.
                if (stopped) return;
                queue.Enqueue((action, counts));
                Monitor.PulseAll(gate);
            }
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); Post(action); }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrentThread) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = func(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
                while (!done.Wait(100)) if (stopped) throw new InvalidOperationException("The phone's main thread has stopped.");
            }
            if (error != null) throw new AggregateException(error);
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>Waits until the queue has been empty and the thread free for <paramref name="quiet"/>; false on timeout.</summary>
        public bool RunUntilIdle(TimeSpan quiet, TimeSpan timeout)
        {
            if (IsCurrentThread) throw new InvalidOperationException("RunUntilIdle on the main thread.");
            var total = Stopwatch.StartNew();
            var still = Stopwatch.StartNew();
            long seen = -1;
            while (total.Elapsed < timeout)
            {
                bool idle;
                lock (gate) idle = stopped || (queue.Count == 0 && !busy);
                long now = Executed;
                if (!idle || now != seen) { seen = now; still.Restart(); }
                else if (still.Elapsed >= quiet) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public void Stop()
        {
            lock (gate) { stopped = true; queue.Clear(); Monitor.PulseAll(gate); }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (Action action, bool counts) next;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped) Monitor.Wait(gate);
                    if (stopped) return;
                    next = queue.Dequeue();
                    busy = true;
                }
                // A work item that throws goes to the uncaught callback and the loop keeps
                // running, whereas on Android an uncaught exception on the main looper reaches the
                // thread's uncaught-exception handler, which by default ends the process.
                try { next.action(); }
                catch (Exception ex) { uncaught(ex); }
                bool empty;
                lock (gate) { busy = false; empty = queue.Count == 0; }
                if (!next.counts) continue;
                Interlocked.Increment(ref executed);
                if (empty && !stopped)
                {
                    try { Idle?.Invoke(); } catch (Exception ex) { uncaught(ex); }
                }
            }
        }
    }
}
