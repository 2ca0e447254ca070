/*
 * Runs the built Server and Device programs as child processes, so tests can drive the app from
 * end to end. Build finds the solution folder and picks each project's dll from the same
 * configuration and framework folders as the tests. Server starts on a free loopback port and is
 * ready once it answers. Phone runs the app against that address with its own data folder and
 * returns everything the app printed, and After cuts one command's part out of that text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace teldera.Tests
{
    /// <summary>The built program, found from this test assembly's own build folder.</summary>
    static class Build
    {
        /// <summary>
        /// The trailing slash is trimmed so that Name and Parent see the last folder: a folder
        /// ending bin/Debug/fw/ gives Name fw and Parent.Name Debug, which Dll reuses.
        /// </summary>
        static readonly DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));

        static string Root()
        {
            // Climbs one parent at a time until a folder holding teldera.sln is found. If none is
            // found up to the file system root, dir becomes null and the next check throws.
            var dir = output;
            while (!File.Exists(Path.Combine(dir.FullName, "teldera.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// With tests in bin/Debug/fw, project Server resolves to
        /// root/stubs/Server/bin/Debug/fw/Server.dll. The programs must therefore be built in the
        /// same configuration and framework as the tests.
        /// </summary>
        public static string Dll(string project) =>
            Path.Combine(Root(), "stubs", project, "bin", output.Parent.Name, output.Name, project + ".dll");

        public static Process Start(string project, string arguments, Action<ProcessStartInfo> setup = null)
        {
            // The dll path is quoted so that a root containing spaces stays one argument to
            // dotnet.
            var start = new ProcessStartInfo("dotnet", $"\"{Dll(project)}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            setup?.Invoke(start);
            return Process.Start(start);
        }
    }

    /// <summary>The university server stand-in on a free loopback port, for as long as it lives.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;

        public Server()
        {
            // Port 0 lets the system choose a free port. The listener is stopped again so that the
            // server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            process = Build.Start("Server", "--urls " + Address);
            process.OutputDataReceived += (_, e) => Log += e.Data + "\n";
            process.BeginOutputReadLine();
            using var client = new HttpClient();
            // Polls every 200 ms. After 150 failed tries, about 30 seconds, the filter no longer
            // matches and the AggregateException leaves the constructor. Any successful reply
            // counts, so the server only has to be listening.
            for (var tries = 0; ; tries++)
            {
                try { client.GetStringAsync(Address + "/API/mobileapi.aspx").Wait(); return; }
                catch (AggregateException) when (tries < 150) { Thread.Sleep(200); }
            }
        }

        public string Address { get; }

        /// <summary>What the server printed on its console.</summary>
        public string Log { get; private set; } = "";

        public void Dispose()
        {
            // Waiting after Kill means the process has ended by the time Dispose returns.
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>A phone with its own storage: each Run starts the app from the launcher, types the
    /// commands and returns what the screen printed once the app has closed.</summary>
    public sealed class Phone : IDisposable
    {
        readonly string home = Directory.CreateTempSubdirectory("phone").FullName;

        /// <summary>
        /// Throws if the app has not yet written this file under the phone's folder.
        /// </summary>
        public string Preferences => File.ReadAllText(Path.Combine(home, "teldera", "preferences.json"));

        public string Run(Server server, bool offline = false, params string[] commands)
        {
            using var device = Build.Start("Device", server.Address, start =>
            {
                // XDG_DATA_HOME is set to this phone's folder, the one Preferences reads from, and
                // it stays the same across Runs.
                start.Environment["XDG_DATA_HOME"] = home;
                start.Environment["AIRPLANE_MODE"] = offline ? "1" : "0";
            });
            // All commands go in at once and input is then closed. The app reads them one at a
            // time, and the end of input is what makes it close.
            device.StandardInput.Write(string.Join("\n", commands) + "\n");
            device.StandardInput.Close();
            // Both streams are read while the app runs, before waiting, so a full pipe cannot
            // stall the app during WaitForExit.
            var screen = device.StandardOutput.ReadToEndAsync();
            var errors = device.StandardError.ReadToEndAsync();
            // After two minutes the app is killed, and the exception carries what it had printed
            // by then.
            if (!device.WaitForExit(120_000))
            {
                device.Kill();
                throw new TimeoutException("the app did not close:\n" + screen.Result);
            }
            // Error output is appended after the screen text, not interleaved with it.
            return screen.Result + errors.Result;
        }

        /// <summary>
        /// Signs in first through the login screen's txtUserName, txtPassword and cmdLogin, then
        /// plays the extra commands in the same Run.
        /// </summary>
        public string SignIn(Server server, string reg, string password, params string[] commands) =>
            Run(server, false, new[] { "type txtUserName " + reg, "type txtPassword " + password, "tap cmdLogin" }.Concat(commands).ToArray());

        /// <summary>What the screen showed after the last time the command was given, up to the
        /// next command.</summary>
        public static string After(string screen, string command)
        {
            // Uses the last echo of the command. For "> tap a\nX\n> show\nY", After(screen, "tap
            // a") gives "> tap a\nX". The search for the next "\n> " starts past this echo's own
            // marker, and if there is none, the rest of the text is returned.
            var start = screen.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            Assert.True(start >= 0, "no command " + command + " in:\n" + screen);
            var end = screen.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        public void Dispose() => Directory.Delete(home, true);
    }
}
