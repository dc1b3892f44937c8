// Stand-in for the native host application (not part of this code and not rebuilt): its start.
// Usage: mono QUAREVIA.HostStandIn.exe <component>   (MONO_IOMAP=all; under Xvfb: xvfb-run -a mono ...)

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
        /// <summary>
        /// Runs the component named by the only argument (a name of Config/Components.ini); returns 0,
        /// 1 for a wrong command line, 2 when the component can't be created.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: QUAREVIA.HostStandIn.exe <component>");
                return 1;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            using (var host = new HostApplication(HostApplication.DefaultDataDirectory))
            {
                HostWindow window;
                try
                {
                    host.Start();
                    window = host.OpenComponent(args[0]);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "[Program.Main] Component '{0}' can't be created.", args[0]);
                    Console.Error.WriteLine("Component '{0}' can't be created: {1}", args[0], ex);
                    return 2;
                }

                Application.Run(window);
            }

            return 0;
        }
    }
}
