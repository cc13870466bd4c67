// Stand-in for Android.OS (Mono.Android): Bundle, IBinder and the main thread's Looper, whose loop runs every piece of UI work.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Xamarin.Forms.Platform.Android;

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }

    public sealed class Looper
    {
        static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        static readonly SynchronizationContext s_context = new MainContext();
        static Thread s_thread;
        static int s_pending;
        static long s_workCount;

        internal static bool IsMainThread => Thread.CurrentThread == s_thread;

        // Work done or waiting on the main thread; the text screen waits until this stands still.
        internal static bool Busy => Volatile.Read(ref s_pending) > 0;

        internal static long WorkCount => Interlocked.Read(ref s_workCount);

        public static void PrepareMainLooper()
        {
            s_thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(s_context);
        }

        /// <summary>
        /// Unlike Android's loop, this one returns once Quit is called and the queue drains, and an
        /// exception from an action goes to TextScreen.Crash instead of leaving Loop.
        /// </summary>
        public static void Loop()
        {
            foreach (Action action in s_queue.GetConsumingEnumerable())
            {
                try
                {
                    SynchronizationContext.SetSynchronizationContext(s_context);
                    action();
                    TextScreen.Settle();
                }
                catch (Exception ex)
                {
                    TextScreen.Crash(ex);
                }
                finally
                {
                    Interlocked.Increment(ref s_workCount);
                    Interlocked.Decrement(ref s_pending);
                }
            }
        }

        internal static void Post(Action action)
        {
            Interlocked.Increment(ref s_pending);
            try
            {
                s_queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref s_pending);
            }
        }

        // Runs the action on the main thread and waits for it; does not wait once the loop has ended.
        internal static void Send(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                while (!done.Wait(100) && !s_queue.IsAddingCompleted)
                {
                }
            }
        }

        /// <summary>
        /// Android throws when the main looper is asked to quit; here queued work still runs, and
        /// later posts are dropped.
        /// </summary>
        internal static void Quit()
        {
            s_queue.CompleteAdding();
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Looper.Send(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
