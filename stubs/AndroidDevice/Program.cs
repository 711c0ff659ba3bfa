// Stand-in for the phone's launcher: starts the MainLauncher activity of WeldeBex.Droid on the
// device stand-in and takes the user's actions from standard input, one per line (see README).
// It ends when the app closes itself; at the end of the input it leaves the app as the home key
// does, then ends.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;

namespace AndroidDevice
{
    static class Program
    {
        static void Main()
        {
            var launcher = Assembly.Load("WeldeBex.Droid").GetTypes()
                .First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            ActivityTask.Closed += () =>
            {
                Console.WriteLine("[closed]");
                Looper.MainLooper.Quit();
            };
            new Thread(ReadActions) { IsBackground = true }.Start();
            ActivityTask.Start(launcher);
            Looper.MainLooper.Loop();
        }

        /// <summary>
        /// Each action waits until the screen has been drawn after the one before, as a user does.
        /// </summary>
        static void ReadActions()
        {
            string line;
            var drawn = new SemaphoreSlim(0);
            Action onIdle = null;
            onIdle = () =>
            {
                Looper.MainLooper.Idle -= onIdle;
                drawn.Release();
            };
            while ((line = Console.ReadLine()) != null)
            {
                var action = line.Trim();
                if (action.Length == 0 || action.StartsWith("#"))
                    continue;
                Looper.MainLooper.Post(() =>
                {
                    Run(action);
                    Looper.MainLooper.Idle += onIdle;
                });
                drawn.Wait();
            }
            ActivityTask.MoveToBackground();
            Looper.MainLooper.Quit();
        }

        static void Run(string action)
        {
            var parts = action.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (parts[0])
                {
                    case "dump": Screen.Dump(); break;
                    case "tap": Screen.Tap(argument); break;
                    case "type": Screen.Type(argument); break;
                    case "pick": Screen.Pick(argument); break;
                    case "tab": Screen.SelectTab(argument); break;
                    case "swipe": Screen.Swipe(argument == "back" ? -1 : 1); break;
                    case "menu": Screen.OpenMenu(); break;
                    case "refresh": Screen.PullToRefresh(); break;
                    case "range": Screen.PickRange(argument); break;
                    case "browse": Screen.Browse(argument); break;
                    case "back": ActivityTask.Back(); break;
                    case "home": ActivityTask.MoveToBackground(); break;
                    case "open": ActivityTask.MoveToForeground(); break;
                    case "airplane": SetAirplaneMode(argument == "on"); break;
                    default: Console.WriteLine("[error] unknown action: " + action); break;
                }
            }
            catch (ScreenException e)
            {
                Console.WriteLine("[error] " + e.Message);
            }
        }

        static void SetAirplaneMode(bool on)
        {
            var path = DeviceFolder.PathOf("airplane_mode");
            if (on)
                File.WriteAllText(path, "");
            else
                File.Delete(path);
            Console.WriteLine("[airplane] " + (on ? "on" : "off"));
        }
    }
}
