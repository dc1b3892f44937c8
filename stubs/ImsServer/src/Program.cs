// Stand-in for the IMS (instrument metadata server): runs the server until Enter is pressed.

using System;
using System.IO;

namespace QUAREVIA.ImsServer
{
    /// <summary>Starts the IMS stand-in: <c>QUAREVIA.ImsServer.exe [port] [data file]</c>.</summary>
    public static class Program
    {
        /// <summary>Serves the data file (ImsData.xml beside the program by default) on the port (0: any).</summary>
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            string dataFileName = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImsData.xml");
            using (var server = new ImsServer(dataFileName, port))
            {
                server.Start();
                Console.WriteLine("IMS stand-in on 127.0.0.1:{0}; Enter stops it.", server.Port);
                Console.ReadLine();
            }

            return 0;
        }
    }
}
