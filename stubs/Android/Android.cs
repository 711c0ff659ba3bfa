// Stand-in for the Android device (Mono.Android): the main looper, activities and their task, and
// the few Android types the Droid head names. The phone's files live in the device folder under
// the user's local application data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// The main thread's queue: Loop runs posted actions one at a time, and raises Idle whenever the
    /// queue is empty (the platform draws then).
    /// </summary>
    public sealed class Looper
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread;
        bool quit;

        public event Action Idle;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public void Post(Action action) => queue.Add(action);

        public void Quit() => Post(() => quit = true);

        public void Loop()
        {
            thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (!quit)
            {
                if (queue.TryTake(out var action, 50))
                    action();
                if (queue.Count == 0)
                    Idle?.Invoke();
            }
        }

        class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper) => this.looper = looper;

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public static class DeviceFolder
    {
        public static string PathOf(string name)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AndroidDevice");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type) => Component = type;

        public Type Component { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Resource ids come from the app alone here: no library ids to merge in.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Widget
{
    public class FrameLayout : Android.Views.View
    {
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
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        public void StartActivity(Intent intent) => ActivityTask.Start(intent.Component);

        public void Finish() => ActivityTask.Finish(this);

        public void FinishAffinity() => ActivityTask.FinishAll();

        internal void Create() => OnCreate(null);
        internal void Start() => OnStart();
        internal void Restart() => OnRestart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Destroy() => OnDestroy();
    }

    /// <summary>
    /// The system side of the app's task: the stack of activities and their lifecycle, each change
    /// run on the main looper in Android's order.
    /// </summary>
    public static class ActivityTask
    {
        static readonly List<Activity> stack = new List<Activity>();
        static bool foreground = true;

        /// <summary>
        /// Raised once the last activity is destroyed.
        /// </summary>
        public static event Action Closed;

        static Activity Top => stack.Count > 0 ? stack[stack.Count - 1] : null;

        public static void Start(Type activityType) => Looper.MainLooper.Post(() =>
        {
            var previous = Top;
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(activityType);
            stack.Add(activity);
            activity.Create();
            activity.Start();
            activity.Resume();
            previous?.Stop();
        });

        public static void Finish(Activity activity) => Looper.MainLooper.Post(() =>
        {
            if (!stack.Contains(activity))
                return;
            bool wasTop = activity == Top;
            if (wasTop)
                activity.Pause();
            stack.Remove(activity);
            if (wasTop && Top != null)
            {
                Top.Restart();
                Top.Start();
                Top.Resume();
            }
            if (wasTop)
                activity.Stop();
            Destroy(activity);
        });

        public static void FinishAll() => Looper.MainLooper.Post(() =>
        {
            if (Top == null)
                return;
            var top = Top;
            top.Pause();
            top.Stop();
            for (int i = stack.Count - 1; i >= 0; i--)
                Destroy(stack[i]);
        });

        /// <summary>
        /// The back key goes to the activity on top.
        /// </summary>
        public static void Back() => Looper.MainLooper.Post(() => Top?.OnBackPressed());

        /// <summary>
        /// The home key: the activity on top is paused and stopped; opening the app again restarts it.
        /// </summary>
        public static void MoveToBackground() => Looper.MainLooper.Post(() =>
        {
            if (Top == null || !foreground)
                return;
            foreground = false;
            Top.Pause();
            Top.Stop();
        });

        public static void MoveToForeground() => Looper.MainLooper.Post(() =>
        {
            if (Top == null || foreground)
                return;
            foreground = true;
            Top.Restart();
            Top.Start();
            Top.Resume();
        });

        static void Destroy(Activity activity)
        {
            stack.Remove(activity);
            activity.Destroy();
            if (stack.Count == 0)
                Closed?.Invoke();
        }
    }
}

namespace Java.Util
{
    /// <summary>
    /// The phone's language: that of the machine the device stand-in runs on.
    /// </summary>
    public class Locale
    {
        readonly CultureInfo culture;

        Locale(CultureInfo culture) => this.culture = culture;

        public static Locale Default => new Locale(CultureInfo.InstalledUICulture);

        public override string ToString() => culture.Name.Replace("-", "_");
    }
}
