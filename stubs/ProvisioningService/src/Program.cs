// Stand-in for the provisioning web service: runs the server until Enter is pressed.

using System;
using System.IO;

namespace QUAREVIA.ProvisioningService
{
    /// <summary>Starts the provisioning service stand-in: <c>QUAREVIA.ProvisioningService.exe [port] [data file]</c>.</summary>
    public static class Program
    {
        /// <summary>Serves the data file (ProvisioningData.xml beside the program by default) on the port (default 8731).</summary>
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string dataFileName = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProvisioningData.xml");
            using (var server = new ProvisioningServer(dataFileName, port))
            {
                server.Start();
                Console.WriteLine("Provisioning service stand-in on http://127.0.0.1:{0}/; Enter stops it.", server.Port);
                Console.ReadLine();
            }

            return 0;
        }
    }
}
