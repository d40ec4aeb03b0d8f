/*
 * Runs a copy of ClientCache.exe under mono with three arguments: the clear flag, a parent process
 * id and a path to restart. It then checks the result on disk. The parent process must end and the
 * marked files under WebCache must go. debug.log files and the listed directories must stay. The
 * restart path is a shell script that touches a marker file, which shows it was started. With no
 * arguments the program must exit with code 0 in under 600 ms.
 */
using System;
using System.Diagnostics;
using System.IO;
using Client;
using Xunit;

namespace Client.Tests
{
    public class ClientCacheTests
    {
        private static Process Run(string folder, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "ClientCache.exe") + "\" " + arguments) { UseShellExecute = false });
            // WaitForExit returns false if the process still runs after 10 seconds, so a hung
            // program fails the test instead of blocking it.
            Assert.True(process.WaitForExit(10000));
            return process;
        }

        /// <summary>Runs a copy of ClientCache.exe in the folder with the clear flag and waits for the path it restarts.</summary>
        private static void RunAndWaitForRestart(string folder, int parentId)
        {
            // The copy sits in the test's own folder, and the assertions expect it to act on the
            // WebCache beside it.
            File.Copy(Path.Combine(Globals.AppPath, "ClientCache.exe"), Path.Combine(folder, "ClientCache.exe"));
            string started = Path.Combine(folder, "started");
            string restart = Path.Combine(folder, "restart.sh");
            File.WriteAllText(restart, "#!/bin/sh\ntouch '" + started + "'\n");
            // The script must be executable to be started by its path.
            Process.Start("chmod", "+x \"" + restart + "\"").WaitForExit();
            Run(folder, "true " + parentId + " \"" + restart + "\"");
            // Run has already waited for ClientCache.exe to exit, but the started script may still
            // be running, so Pump waits up to 15 seconds for the marker.
            ClientTest.Pump(() => File.Exists(started));
        }

        [Fact]
        public void KillsTheParentClearsTheCacheAndStartsThePath()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ClientCache-" + Guid.NewGuid().ToString("N"));
            string cache = Path.Combine(folder, "WebCache");
            foreach (string dir in new[] { "a/b/c", "a/e", "d" })
                Directory.CreateDirectory(Path.Combine(cache, dir));
            foreach (string file in new[] { "f", "debug.log", "a/f", "a/b/f", "a/b/debug.log", "a/b/c/f" })
                File.WriteAllText(Path.Combine(cache, file), "x");
            // A 30-second sleep plays the parent; it can only end within the next second if
            // ClientCache kills it.
            Process parent = Process.Start("sleep", "30");

            RunAndWaitForRestart(folder, parent.Id);

            Assert.True(parent.WaitForExit(1000));
            // The empty top-level "d" is expected to stay, while the empty nested "a/e" and
            // "a/b/c", which held only f, are expected to go.
            foreach (string kept in new[] { "debug.log", "a", "a/b", "a/b/debug.log", "d" })
                Assert.True(File.Exists(Path.Combine(cache, kept)) || Directory.Exists(Path.Combine(cache, kept)), kept);
            foreach (string gone in new[] { "f", "a/f", "a/b/f", "a/b/c", "a/e" })
                Assert.False(File.Exists(Path.Combine(cache, gone)) || Directory.Exists(Path.Combine(cache, gone)), gone);
        }

        [Fact]
        public void StartsThePathWhenThereIsNoCacheYet()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ClientCache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Parent id 0 and no WebCache folder at all: the path must still be started.
            RunAndWaitForRestart(folder, 0);
        }

        [Fact]
        public void WithoutArgumentsReturnsAtOnce()
        {
            var watch = Stopwatch.StartNew();
            Assert.Equal(0, Run(Globals.AppPath, "").ExitCode);
            Assert.True(watch.ElapsedMilliseconds < 600);
        }
    }
}
