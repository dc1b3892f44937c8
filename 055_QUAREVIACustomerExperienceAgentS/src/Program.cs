/*
 * Starts the agent process. It lowers its own priority and works out the public, log, temp and
 * artifact directories from the account system given on the command line. It then configures
 * logging, initializes the shared agent context with those paths and the data operation mode, and
 * starts the component manager host with its configuration file. Any exception that escapes these
 * steps is printed to the console and logged as fatal.
 */
namespace QUAREVIA.CustomerExperience.AgentService
{
    using System;
    using System.Diagnostics;
    using System.IO;

    using QUAREVIA.CustomerExperience.Common;
    using QUAREVIA.CustomerExperience.Common.Metadata;
    using QUAREVIA.Framework.Core.Components.Host;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.ICSupportTools.Common;

    internal class Program
    {
        private const string LogDirectoryName = "log";
        private const string ArtifactDirectoryName = "artifacts";

        private static void Main()
        {
            try
            {
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
                EnvironmentUtil.SuppressWindowsErrorDialogsForCurrentProcess();

                string applicationPublicDirectory;
                string logDirectory;
                string tempDirectory;
                string artifactDirectory;
                // Stays "full" unless a ZALLABEX account passes a data-operation-mode argument;
                // FQDN always uses it.
                string dataOperationMode = "full";

                var accountSystem = Util.GetAgentAccountSystemFromCommandLine();
                switch (accountSystem)
                {
                    case AccountSystem.ZALLABEX:
                        {
                            string quareviaExePath = null;
                            // When an exe path argument is given, the path finder is initialized
                            // from its directory before the ICUtil path lookups below; for
                            // example, a value of C:\Q\bin\q.exe passes C:\Q\bin.
                            if (EnvironmentUtil.TryGetCommandLineArgumentValue(CommandLineArguments.QuareviaExePath, ref quareviaExePath, "="))
                            {
                                ICUtil.InitializePathFinder(Path.GetDirectoryName(quareviaExePath));
                            }

                            applicationPublicDirectory = Path.Combine(ICUtil.GetZallabexPublicPath(), "CustomerExperienceAgent");
                            logDirectory = ICUtil.GetZallabexLogPath();
                            tempDirectory = ICUtil.GetZallabexTempPath();
                            artifactDirectory = ICUtil.GetZallabexCustomerExperienceArtifactPath();

                            string commandLineArgumentValue = null;
                            if (EnvironmentUtil.TryGetCommandLineArgumentValue(CommandLineArguments.DataOperationMode, ref commandLineArgumentValue, "="))
                            {
                                dataOperationMode = commandLineArgumentValue;
                            }
                        }

                        break;
                    case AccountSystem.FQDN:
                        string agentHomeDirectory = null;
                        // Without a home-directory argument, the process base directory is used;
                        // with home C:\Agent, logs go to C:\Agent\log, artifacts to
                        // C:\Agent\artifacts, and temp and public files stay in C:\Agent itself.
                        if (!EnvironmentUtil.TryGetCommandLineArgumentValue(CommandLineArguments.AgentHomeDirectory, ref agentHomeDirectory, "="))
                        {
                            agentHomeDirectory = AppDomain.CurrentDomain.BaseDirectory;
                        }

                        applicationPublicDirectory = agentHomeDirectory;
                        logDirectory = Path.Combine(agentHomeDirectory, LogDirectoryName);
                        tempDirectory = agentHomeDirectory;
                        artifactDirectory = Path.Combine(agentHomeDirectory, ArtifactDirectoryName);
                        break;
                    default:
                        // The return ends this branch, so the compiler can treat every directory
                        // variable as assigned below, and it keeps Main from starting the host for
                        // an unknown account system.
                        QUAREVIAUtils.Verify(false, "Unknown account system type: {0}.", accountSystem);
                        return;
                }

                // Logging is set up before the context and the host, so their messages go to the
                // chosen log directory.
                Log.Configure(Path.Combine(applicationPublicDirectory, "Log4NetConfig.xml"), logDirectory);

                AgentContext.Initialize(logDirectory, tempDirectory, artifactDirectory, dataOperationMode);

                // The component configuration is read from the same public directory as the
                // logging configuration, and a two-second start-up delay is passed to the host.
                new AgentComponentManagerHost("Customer Experience Agent. Press 'Enter' to stop the application.", "Customer Experience Agent", Path.Combine(applicationPublicDirectory, "ComponentConfiguration.xml"), TimeSpan.FromSeconds(2)).Start();
            }
            catch (Exception ex)
            {
                // Writing to the console reports errors even when they happen before Log.Configure
                // has run.
                Console.WriteLine("Fatal error: {0}", ex);
                Log.Fatal(ex, "Unhandled exception occurred.");
            }
        }
    }
}
