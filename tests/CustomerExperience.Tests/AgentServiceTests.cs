/*
 * Starts the agent service executable as a child process with /console and an AgentHomeDirectory
 * argument, while a CenterServer from CenterFixture listens on the fixture's port. Before the
 * start, the home directory receives the fixture's component configuration and the built log4net
 * configuration. The test then polls the center's agents.txt and accounts.txt, writes Enter to
 * standard input, and reads the service log once the process has ended. The finally block kills
 * the process if it has not exited, so a failed assertion does not leave it running.
 */
using System;
using System.Diagnostics;
using System.IO;

using NUnit.Framework;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// The agent service program, started as the agent launcher starts it for a client outside
    /// QUAREVIA IC (<c>/console AgentHomeDirectory=...</c>), with the center stand-in running.
    /// </summary>
    [TestFixture]
    public class AgentServiceTests
    {
        [Test]
        public void ServiceRunsItsConfiguredAgentWhichRegistersAtTheCenterAndStopsOnEnter()
        {
            using (var fixture = new CenterFixture())
            using (fixture.StartCenter())
            {
                File.WriteAllText(Path.Combine(fixture.HomeDirectory, "ComponentConfiguration.xml"), fixture.ComponentConfiguration(string.Empty));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomerExperienceAgent", "Log4NetConfig.xml"),
                    Path.Combine(fixture.HomeDirectory, "Log4NetConfig.xml"));

                // On Mono the mono host runs the exe, with the quoted exe path as its first
                // argument. Elsewhere the exe starts directly with the same arguments.
                bool onMono = Type.GetType("Mono.Runtime") != null;
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QUAREVIA.CustomerExperience.AgentService.exe");
                // The home directory is quoted because the temp path can contain spaces.
                string arguments = "/console \"AgentHomeDirectory=" + fixture.HomeDirectory + "\"";
                // Standard input and output can be redirected only with UseShellExecute set to
                // false, and the test needs input to send Enter.
                var startInfo = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + arguments : arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };

                using (Process service = Process.Start(startInfo))
                {
                    try
                    {
                        Assert.IsTrue(CenterFixture.WaitFor(() => fixture.ReadCenterFile("agents.txt").Length > 0, TimeSpan.FromSeconds(30)),
                            "the agent reports its version to the center once it has its account and configuration");
                        StringAssert.StartsWith("FQDN\t", fixture.ReadCenterFile("accounts.txt"), "the client registered under its computer name");

                        // An empty line on standard input is the Enter that stops the console
                        // service.
                        service.StandardInput.WriteLine();
                        Assert.IsTrue(service.WaitForExit(20000), "Enter stops the service");
                    }
                    finally
                    {
                        if (!service.HasExited)
                        {
                            service.Kill();
                        }
                    }
                }

                // The log is read after the process has exited, so the stop entry has been written
                // by then.
                string log = File.ReadAllText(Path.Combine(fixture.HomeDirectory, "log", "QUAREVIA.CustomerExperience.AgentService.exe.log"));
                StringAssert.Contains("Data collection started for account 1", log);
                StringAssert.Contains("Agent stopped", log);
            }
        }
    }
}
