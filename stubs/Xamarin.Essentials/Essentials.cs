// Stand-in for Xamarin.Essentials on the device stand-in (stubs/Android): the phone's services this
// app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps the values in a file of the device folder (the phone would keep them in its keystore).
    /// </summary>
    public static class SecureStorage
    {
        static readonly object fileLock = new object();
        static string FilePath => DeviceFolder.PathOf("secure_storage.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) => Task.Run(() =>
        {
            lock (fileLock)
                return Read().TryGetValue(key, out var value) ? value : null;
        });

        public static Task SetAsync(string key, string value) => Task.Run(() =>
        {
            lock (fileLock)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        });

        public static void RemoveAll()
        {
            lock (fileLock)
                File.Delete(FilePath);
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
    }

    /// <summary>
    /// The phone would open the URI in another app; the stand-in prints it.
    /// </summary>
    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[open] " + uri);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    /// <summary>
    /// The phone is online unless airplane mode is on (the file "airplane_mode" in the device folder).
    /// </summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => File.Exists(DeviceFolder.PathOf("airplane_mode")) ? NetworkAccess.None : NetworkAccess.Internet;
    }
}
