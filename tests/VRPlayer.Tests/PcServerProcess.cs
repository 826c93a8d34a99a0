/*
 * Runs the server DLL as a child process for the length of a test, and holds the constructor until
 * the server is listening so that tests can talk to it at once. Start passes the folder, the port
 * and any extra arguments. The constructor attaches one handler to both output streams; it records
 * every line and signals readiness, and the constructor polls that signal. Dll finds the newest
 * built PcServer.dll by walking up to the solution folder. Location is set only once the server is
 * ready, and Dispose kills the process if it is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The PC streaming server stand-in (stubs/PcServer) run as a child process on a folder, for as
    /// long as the test holds it: started with `dotnet PcServer.dll FOLDER ARGS...`, ready once it
    /// prints its "listening on" line, killed on Dispose.
    /// </summary>
    public sealed class PcServerProcess : IDisposable
    {
        private readonly Process process;

        public string Location { get; private set; }

        public static PcServerProcess Start(string folder, int port, params string[] args)
        {
            return new PcServerProcess(folder, port, args);
        }

        private PcServerProcess(string folder, int port, string[] args)
        {
            // Both streams are redirected so the handler below sees every line, and a start
            // failure can report the server's own error output.
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(Dll());
            psi.ArgumentList.Add(folder);
            psi.ArgumentList.Add("--port");
            psi.ArgumentList.Add(port.ToString());
            foreach (string arg in args)
            {
                psi.ArgumentList.Add(arg);
            }
            // Set from the process's reader threads and waited on by the constructor's thread.
            var listening = new ManualResetEventSlim();
            var output = new System.Text.StringBuilder();
            process = new Process { StartInfo = psi };
            DataReceivedEventHandler log = (s, e) =>
            {
                // Stdout and stderr lines arrive on separate reader threads, possibly at the same
                // time, so appends are locked; the failure message reads the buffer under the same
                // lock.
                lock (output)
                {
                    output.AppendLine(e.Data);
                }
                // e.Data is null when a stream closes, so it is checked before StartsWith.
                if (e.Data != null && e.Data.StartsWith("listening on"))
                {
                    listening.Set();
                }
            };
            process.OutputDataReceived += log;
            process.ErrorDataReceived += log;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Waits in 100 ms slices for up to 30 s and leaves early if the process exits, so a
            // server that crashes on start fails the test at once instead of after the full
            // timeout.
            for (var clock = Stopwatch.StartNew(); !listening.IsSet && !process.HasExited && clock.Elapsed.TotalSeconds < 30;)
            {
                listening.Wait(100);
            }
            // Not set here means the process exited or time ran out; the process is disposed
            // before Assert.Fail throws, because the test never gets an object whose Dispose it
            // could call.
            if (!listening.IsSet)
            {
                Dispose();
                lock (output)
                {
                    Assert.Fail("PcServer did not start: " + output);
                }
            }
            Location = "http://127.0.0.1:" + port + "/config";
        }

        // The built server beside the tests' own build: stubs/PcServer/bin/<configuration>/<framework>.
        private static string Dll()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "VRPlayer.sln")))
            {
                dir = dir.Parent;
            }
            Assert.True(dir != null, "VRPlayer.sln not found above " + AppContext.BaseDirectory);
            string bin = Path.Combine(dir.FullName, "stubs", "PcServer", "bin");
            // When several configurations or frameworks have been built, the most recently written
            // PcServer.dll is used.
            FileInfo dll = Directory.Exists(bin)
                ? new DirectoryInfo(bin).GetFiles("PcServer.dll", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()
                : null;
            Assert.True(dll != null, "PcServer.dll not built under " + bin);
            return dll.FullName;
        }

        public void Dispose()
        {
            try
            {
                // An InvalidOperationException from HasExited or Kill is swallowed so that Dispose
                // still releases the Process object.
                if (!process.HasExited)
                {
                    process.Kill();
                    // Waits up to 5 s for the killed process to end before returning, which
                    // matters when a test starts a new server on the same port right after
                    // Dispose.
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }
}
