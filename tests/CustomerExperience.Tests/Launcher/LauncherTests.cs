/*
 * Runs the installed agent launcher end to end. It copies the launcher's folder into the fixture
 * root, writes a component configuration from CenterFixture over the copy, and starts the launcher
 * in console mode, through mono when the Mono runtime is detected. It then waits for files the
 * center writes, which show that the agent registered and ran its plug-ins. Finally it sends Enter
 * on standard input to stop both processes, and in every case kills the launcher and any agent
 * service process still found under /proc whose command line names the copied folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using NUnit.Framework;

namespace CustomerExperience.Tests.Launcher
{
    /// <summary>
    /// The agent launcher, run from a copy of its installed folder whose component configuration
    /// points at the center stand-in: it starts the agent service, which registers at the center.
    /// </summary>
    [TestFixture]
    public class LauncherTests
    {
        [Test]
        public void LauncherStartsTheAgentWhichRegistersAtTheCenterAndBothStopOnEnter()
        {
            using (var fixture = new CenterFixture())
            using (fixture.StartCenter())
            {
                // The installed files are expected in a CustomerExperienceAgent folder beside the
                // test assembly; only top-level files are copied, not subfolders.
                string installed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomerExperienceAgent");
                string folder = Path.Combine(fixture.Root, "agent");
                Directory.CreateDirectory(folder);
                foreach (string file in Directory.GetFiles(installed))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }

                // This is written after the copy, so it replaces the installed
                // ComponentConfiguration.xml.
                File.WriteAllText(Path.Combine(folder, "ComponentConfiguration.xml"), fixture.ComponentConfiguration(string.Empty));

                // Under Mono the exe has to be run by the mono host, with the quoted exe path as
                // its first argument, ahead of /console.
                bool onMono = Type.GetType("Mono.Runtime") != null;
                string exe = Path.Combine(folder, "QUAREVIA.CustomerExperience.AgentLauncher.exe");
                var startInfo = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" /console" : "/console")
                {
                    UseShellExecute = false,
                    WorkingDirectory = folder,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                // MONO_IOMAP=all tells Mono to map Windows-style paths (case and separators) when
                // it opens files; other runtimes ignore the variable.
                startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";

                using (Process launcher = Process.Start(startInfo))
                {
                    try
                    {
                        // Polls for up to 30 seconds, because the agent service comes up after the
                        // launcher and registers only once it is running.
                        Assert.IsTrue(CenterFixture.WaitFor(() => fixture.ReadCenterFile("agents.txt").Length > 0, TimeSpan.FromSeconds(30)),
                            "the launched agent reports its version to the center");
                        // The accounts record is expected to begin with an FQDN field and a tab.
                        StringAssert.StartsWith("FQDN\t", fixture.ReadCenterFile("accounts.txt"));
                        Assert.IsTrue(CenterFixture.WaitFor(() => fixture.ReadCenterFile(Path.Combine("data", "1.txt")).Contains("[Performance Monitor]."), TimeSpan.FromSeconds(30)),
                            "the agent runs the plug-ins of its folder");

                        // The agent runs in console mode on the launcher's console: Enter stops both.
                        launcher.StandardInput.WriteLine();
                        launcher.StandardInput.Flush();
                        // Enter is sent twice, half a second apart, and standard input is then
                        // closed, so any further read gets end of input and does not block.
                        System.Threading.Thread.Sleep(500);
                        launcher.StandardInput.WriteLine();
                        launcher.StandardInput.Close();
                        Assert.IsTrue(launcher.WaitForExit(20000), "Enter stops the launcher");
                        // The agent service is a separate process, so the launcher's exit does not
                        // prove the agent stopped; this polls /proc for leftovers. Where there is
                        // no /proc, the helper returns nothing and the check passes at once.
                        Assert.IsTrue(CenterFixture.WaitFor(() => !agentProcessesIn(folder).Any(), TimeSpan.FromSeconds(20)),
                            "no agent service process is left");
                    }
                    finally
                    {
                        // Cleanup also runs after a failed assertion, so a stuck launcher or agent
                        // does not outlive the test and keep the copied folder in use.
                        if (!launcher.HasExited)
                        {
                            launcher.Kill();
                        }

                        foreach (int id in agentProcessesIn(folder))
                        {
                            try
                            {
                                // A process can exit between being listed and being killed, so any
                                // failure here is ignored.
                                Process.GetProcessById(id).Kill();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ids of the agent service processes started from the given folder (Linux /proc).
        /// </summary>
        private static int[] agentProcessesIn(string folder)
        {
            // With no /proc folder, as on Windows, no processes can be found and the result is
            // empty.
            if (!Directory.Exists("/proc"))
            {
                return new int[0];
            }

            return Directory.GetDirectories("/proc")
                .Select(d => Path.GetFileName(d))
                .Where(n => n.All(char.IsDigit))
                .Where(n =>
                {
                    try
                    {
                        // cmdline holds the arguments separated by NUL bytes; Contains searches
                        // the whole text, so the service exe name and the folder only have to
                        // appear somewhere in it.
                        string commandLine = File.ReadAllText(Path.Combine("/proc", n, "cmdline"));
                        return commandLine.Contains("QUAREVIA.CustomerExperience.AgentService.exe") && commandLine.Contains(folder);
                    }
                    catch (Exception)
                    {
                        // A process can end while its cmdline is being read, or the file can be
                        // unreadable; such entries are skipped.
                        return false;
                    }
                })
                .Select(int.Parse)
                .ToArray();
        }
    }
}
