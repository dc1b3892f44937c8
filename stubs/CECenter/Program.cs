// Stand-in for the customer experience center: starts CenterServer on 127.0.0.1.
// Usage: CECenter.exe [data folder] [port]   (defaults: CECenterData beside the program, 2823)

using System;
using System.IO;
using System.Threading;

namespace CECenter
{
    /// <summary>
    /// Runs the center stand-in until Enter is pressed or the process is ended.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server on the given data folder and port.
        /// </summary>
        public static int Main(string[] args)
        {
            string dataDirectory = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CECenterData");
            int port = 2823;
            if (args.Length > 1 && !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("Usage: CECenter.exe [data folder] [port]");
                return 1;
            }

            using (var server = new CenterServer(dataDirectory))
            {
                server.Start(port);
                Console.WriteLine("CE center stand-in on tcp://127.0.0.1:{0}/ICenterActionHandler, data in {1}", server.Port, dataDirectory);

                // Without a console input (end of stream) it runs until the process is ended.
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }

            return 0;
        }
    }
}
