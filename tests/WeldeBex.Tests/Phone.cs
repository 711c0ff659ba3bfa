using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeBex.Tests
{
    /// <summary>
    /// A program of the repository run as its README runs it, with its output collected line by line.
    /// </summary>
    public class Program : IDisposable
    {
        protected const int TimeoutSeconds = 20;
        protected static readonly string Root = FindRoot();
        /// <summary>
        /// Takes the build configuration from the test's own output folder: .../bin/Debug/net10.0/
        /// gives Debug, so the stubs run from the same configuration.
        /// </summary>
        static readonly string Configuration = Path.GetFileName(Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)));

        readonly Process process;
        readonly List<string> lines = new List<string>();
        /// <summary>
        /// Index of the next output line that WaitFor has not yet consumed. Shows and Screen use it
        /// too.
        /// </summary>
        int cursor;

        protected Program(string project, string arguments, Dictionary<string, string> environment)
        {
            var start = new ProcessStartInfo("dotnet", $"{Path.Combine(Root, "stubs", project, "bin", Configuration, "net10.0", project + ".dll")} {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var variable in environment)
                start.Environment[variable.Key] = variable.Value;
            process = Process.Start(start);
            // Each stdout line wakes any WaitFor blocked on the list. A null Data marks the end of
            // the stream and is not stored.
            process.OutputDataReceived += (sender, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); Monitor.PulseAll(lines); } };
            // Stderr lines are kept with a [stderr] prefix, leaving out stack frame lines. They
            // wake no waiter, so WaitFor only sees them at its next 200 ms check.
            process.ErrorDataReceived += (sender, e) => { lock (lines) { if (e.Data != null && !e.Data.StartsWith("   at ")) lines.Add("[stderr] " + e.Data); } };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        static string FindRoot()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test's output folder to the first folder that holds stubs, which
            // all stub paths start from.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                folder = folder.Parent;
            return folder.FullName;
        }

        public string Output { get { lock (lines) return string.Join("\n", lines); } }

        /// <summary>
        /// Waits for the next line that contains the text, and reads on from there.
        /// </summary>
        public string WaitFor(string text)
        {
            var deadline = DateTime.Now.AddSeconds(TimeoutSeconds);
            lock (lines)
            {
                while (true)
                {
                    // WaitFor("") matches any line, so it returns the next unread one. The
                    // matching line is consumed, and the search goes on after it.
                    for (; cursor < lines.Count; cursor++)
                        if (lines[cursor].Contains(text))
                            return lines[cursor++];
                    // Fails after 20 seconds, or sooner once the process has ended and every
                    // collected line has been read.
                    if (DateTime.Now > deadline || (process.HasExited && cursor >= lines.Count))
                        throw new Xunit.Sdk.XunitException($"no \"{text}\" in the output:\n{string.Join("\n", lines)}");
                    // Monitor.Wait releases the lock while waiting, so the output handlers can add
                    // lines. It wakes on a new stdout line or after 200 ms.
                    Monitor.Wait(lines, 200);
                }
            }
        }

        /// <summary>
        /// True when a line after the read position contains the text.
        /// </summary>
        public bool Shows(string text) { lock (lines) return lines.Skip(cursor).Any(line => line.Contains(text)); }

        public void WaitForExit()
        {
            Assert.True(process.WaitForExit(TimeoutSeconds * 1000), "still running:\n" + Output);
        }

        protected void Send(string line)
        {
            process.StandardInput.WriteLine(line);
            // Flushing makes the program get each command at once instead of when a buffer fills.
            process.StandardInput.Flush();
        }

        /// <summary>
        /// Ends the input: the device leaves the app as the home key does, then ends.
        /// </summary>
        public void Leave()
        {
            // The test fails if the device is still running 20 seconds after its input ends.
            process.StandardInput.Close();
            WaitForExit();
        }

        public void Dispose()
        {
            // Kills the whole process tree if it is still running, then waits for it to end.
            if (!process.HasExited)
                process.Kill(true);
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The portal stand-in on a free port of this machine or the one given, from its data file or a
    /// changed copy.
    /// </summary>
    public sealed class Portal : Program
    {
        public readonly string Url;

        Portal(int port, string dataFile) : base("PortalServer", $"{port} {dataFile}", new Dictionary<string, string>())
        {
            Url = $"http://127.0.0.1:{port}";
            // Blocks until the portal prints listening, so a test's requests start only after
            // that.
            WaitFor("listening");
        }

        public static Portal Start(Func<string, string> change = null, int port = 0)
        {
            // Port 0 lets the system pick a free port, and the listener stops at once so the
            // portal can bind that port. A given port must be free, or Start throws.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // There is one data file per port in the temp folder, and each start overwrites it. A
            // portal restarted on the same port therefore reads unchanged data unless change is
            // given.
            var dataFile = Path.Combine(Path.GetTempPath(), $"portal-{port}.json");
            var data = File.ReadAllText(Path.Combine(Root, "stubs", "PortalServer", "data.json"));
            // change receives the whole JSON text, so tests alter the data by string replacement.
            File.WriteAllText(dataFile, change == null ? data : change(data));
            return new Portal(port, dataFile);
        }

        /// <summary>
        /// What the portal answers the app for that user, to compare with what the app shows.
        /// </summary>
        public JsonElement Get(string path, string email, string password)
        {
            using var client = new HttpClient();
            // The email and password are sent only as the hashes Utils.Encryption computes, in the
            // UHASH and PHASH headers. The call blocks on the response, and a failed request
            // throws.
            client.DefaultRequestHeaders.Add("UHASH", Utils.Encryption.ComputeSha256(email));
            client.DefaultRequestHeaders.Add("PHASH", Utils.Encryption.ComputeMD5(password));
            return JsonDocument.Parse(client.GetStringAsync(Url + "/api/v1/" + path).Result).RootElement;
        }
    }

    /// <summary>
    /// The device stand-in running the app, with its own device folder.
    /// </summary>
    public sealed class Phone : Program
    {
        /// <summary>
        /// The folder is passed as XDG_DATA_HOME, so two phones on the same folder share saved
        /// state. LANG sets en-US, and both API roots point at the given portal.
        /// </summary>
        public Phone(Portal portal, string folder) : base("AndroidDevice", "", new Dictionary<string, string>
        {
            ["XDG_DATA_HOME"] = folder,
            ["LANG"] = "en_US.UTF-8",
            ["WELDEBEX_API_ROOT"] = portal.Url + "/api/v1/",
            ["WELDEBEX_APIV2_ROOT"] = portal.Url + "/api/v2.0.0",
        })
        {
        }

        public const string DemoEmail = "demo-portal@solarvendor.example";
        public const string DemoPassword = "DemoPassword";
        public const string OwnerEmail = "owner@solar.example";
        public const string OwnerPassword = "Sunny2026";

        /// <summary>
        /// A new, empty temp folder gives a device with nothing saved.
        /// </summary>
        public static string NewFolder() => Directory.CreateTempSubdirectory("phone-").FullName;

        public string LogIn(string email, string password)
        {
            // The login page must already be up. Returns the dashboard's page line, which starts
            // with FlyoutPage > DashboardPage and the installation name in quotes.
            WaitFor("[page] LoginPage");
            Do("type entryUser " + email, "type entryPassword " + password, "tap buttonLogin");
            return WaitFor("[page] FlyoutPage > DashboardPage \"");
        }

        /// <summary>
        /// Commands are sent one after another, without waiting for the device to act on any of
        /// them.
        /// </summary>
        public void Do(params string[] actions)
        {
            foreach (var action in actions)
                Send(action);
        }

        /// <summary>
        /// The screen as the device prints it, once all the texts show on it.
        /// </summary>
        public string Screen(params string[] texts)
        {
            var deadline = DateTime.Now.AddSeconds(TimeoutSeconds);
            while (true)
            {
                // Each try asks for a new dump and reads it from its [screen] line to its [end]
                // line, consuming those lines. Output printed before the [screen] line is skipped
                // as well, so a later WaitFor cannot find it.
                Send("dump");
                WaitFor("[screen]");
                var screen = new List<string>();
                for (var line = WaitFor(""); line != "[end]"; line = WaitFor(""))
                    screen.Add(line);
                var result = string.Join("\n", screen);
                // Every text must appear in the same dump. Otherwise Screen retries every 300 ms
                // for up to 20 seconds and then fails with the last dump.
                if (texts.All(result.Contains))
                    return result;
                if (DateTime.Now > deadline)
                    throw new Xunit.Sdk.XunitException($"no \"{string.Join("\", \"", texts)}\" on the screen:\n{result}");
                Thread.Sleep(300);
            }
        }
    }
}
