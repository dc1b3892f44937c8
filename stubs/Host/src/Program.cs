// Stand-in for the native host application (not part of this code and not rebuilt): its start.
// Usage: mono QUAREVIA.HostStandIn.exe <component>   (MONO_IOMAP=all; under Xvfb: xvfb-run -a mono ...)
//        mono QUAREVIA.HostStandIn.exe /splash [component]   (the splash screen shows the start-up first)
// The data folder is bin/HostStandIn, or the folder $QUAREVIA_HOST_DATA_DIR names (filled from bin/HostStandIn).

using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Starts the host stand-in: sets up what the host sets up, creates the component named on the
    /// command line in a window and runs until the window is closed.
    /// </summary>
    public static class Program
    {
        private const string SPLASH_SWITCH = "/splash";
        private const string DATA_DIRECTORY_VARIABLE = "QUAREVIA_HOST_DATA_DIR";

        /// <summary>
        /// Runs the component named by the last argument (a name of Config/Components.ini), after
        /// the splash screen when the first argument is /splash (which alone shows only the splash);
        /// returns 0, 1 for a wrong command line, 2 when the component can't be created.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            bool splash = args.Length > 0 && string.Equals(args[0], SPLASH_SWITCH, StringComparison.OrdinalIgnoreCase);
            if (args.Length != 1 && !(splash && args.Length == 2))
            {
                Console.Error.WriteLine("Usage: QUAREVIA.HostStandIn.exe [/splash] <component> | /splash");
                return 1;
            }
            string componentName = splash ? (args.Length == 2 ? args[1] : null) : args[0];

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string dataDirectory = Environment.GetEnvironmentVariable(DATA_DIRECTORY_VARIABLE);
            using (var host = new HostApplication(string.IsNullOrEmpty(dataDirectory) ? HostApplication.DefaultDataDirectory : dataDirectory))
            {
                Form window;
                try
                {
                    host.Start();
                    window = splash ? openWithSplash(host, componentName) : host.Open(componentName);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[Program.Main] Component '{0}' can't be created.", componentName);
                    Console.Error.WriteLine("Component '{0}' can't be created: {1}", componentName, ex);
                    return 2;
                }

                if (window != null)
                {
                    Application.Run(window);
                }
            }

            return 0;
        }

        /// <summary>
        /// Shows the start-up steps on the splash screen, creates the component (if one is named)
        /// in the last step, and stops the splash.
        /// </summary>
        private static Form openWithSplash(HostApplication host, string componentName)
        {
            using (SplashScreenHostSide splash = SplashScreenHostSide.Start(host))
            {
                splash.ShowStatus("Connecting");
                splash.ShowStatus("Logging on");
                splash.ShowStatus("Loading workspace");
                Form window = componentName == null ? null : host.Open(componentName);
                splash.Stop();
                return window;
            }
        }
    }
}
