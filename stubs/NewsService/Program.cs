// Stand-in for the news service: starts NewsServer on 127.0.0.1.
// Usage: NewsService.exe <port> [headlines file]   (default file: NewsHeadlines.txt beside the program)

using System;
using System.IO;
using System.Threading;

namespace NewsService
{
    /// <summary>
    /// Runs the news service stand-in until the process is ended.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server on the given port with the given headlines file.
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: NewsService.exe <port> [headlines file]");
                return 1;
            }

            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NewsHeadlines.txt");
            var server = new NewsServer(file);
            server.Start(port);
            Console.WriteLine("News service on 127.0.0.1:{0}, headlines from {1}", server.Port, file);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
