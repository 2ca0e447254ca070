// Stand-in for the phone: the Mono.Android types that the Android head uses. There is no Android
// here; activities are plain objects whose callbacks run on the one main thread (Looper).
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids in Resource.Designer.cs are already final: nothing to update off a device.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>The main thread: activity callbacks, posted work and every continuation of the
    /// app's awaits run here, one at a time.</summary>
    public sealed class Looper : SynchronizationContext
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        volatile bool running;
        long lastWork;
        Thread thread;

        /// <summary>Called after the main thread has run out of work.</summary>
        public static event Action Idle;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <summary>Nothing queued or running, and nothing done for a moment.</summary>
        public bool IsIdle => queue.Count == 0 && !running && Environment.TickCount64 - Interlocked.Read(ref lastWork) > 200;

        public void Post(Action action)
        {
            if (!queue.IsAddingCompleted)
                queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        /// <summary>Runs the main thread on the calling thread until Quit.</summary>
        public static void Loop()
        {
            var looper = MainLooper;
            looper.thread = Thread.CurrentThread;
            SetSynchronizationContext(looper);
            foreach (var action in looper.queue.GetConsumingEnumerable())
            {
                looper.running = true;
                action();
                if (looper.queue.Count == 0)
                    Idle?.Invoke();
                Interlocked.Exchange(ref looper.lastWork, Environment.TickCount64);
                looper.running = false;
            }
        }

        public void Quit() => queue.CompleteAdding();
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>Creates the activity that the intent names and runs its OnCreate and OnResume
        /// on the main thread.</summary>
        public void StartActivity(Intent intent)
        {
            Android.OS.Looper.MainLooper.Post(() =>
            {
                var activity = (Android.App.Activity)Activator.CreateInstance(intent.ActivityType);
                Console.WriteLine("[activity] " + intent.ActivityType.Name);
                activity.Start();
            });
        }
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public Type ActivityType { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        internal void Start()
        {
            OnCreate(new Bundle());
            OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    /// <summary>The loading overlay: shown on the screen until dismissed.</summary>
    public class ProgressDialog
    {
        string message;

        public ProgressDialog(Context context)
        {
        }

        public void SetMessage(string message) => this.message = message;

        public void Show() => Xamarin.Forms.Platform.Android.Screen.ShowOverlay(this, message);

        public void Dismiss() => Xamarin.Forms.Platform.Android.Screen.HideOverlay(this);
    }
}
