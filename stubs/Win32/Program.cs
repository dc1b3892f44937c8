// Stand-in for what Windows gives a starting process and Mono does not. Under Mono a named mutex
// is seen only inside the process that made it, and a window message another process sends is
// received on the receiving thread of libquarevia_win32.so (win32.c). This starts a program so
// that, as on Windows, the named mutexes other processes hold (CreateMutexW of win32.c) and the
// named events they share (NamedEvents) exist in it, and the window messages other processes send
// to its windows run on the thread of the window; the Windows API's calls that show, hide or restore
// a window run on its form (WindowCalls). A program that a .NET program starts is run
// through it when libquarevia_win32.so is preloaded (start.c).
// The program runs in an application domain named after it, with its own .config file.
// Usage: mono Win32Start.exe <program.exe> [arguments of the program]

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Win32Start
{
    /// <summary>
    /// Starts a program with the named mutexes and events of the other processes and the dispatch
    /// of sent window messages.
    /// </summary>
    public static class Program
    {
        [DllImport("libquarevia_win32.so")]
        private static extern int quarevia_win32_existing_mutexes(byte[] buffer, int size);

        /// <summary>
        /// Runs the program named by the first argument with the other arguments; returns its exit code.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: Win32Start.exe <program.exe> [arguments]");
                return 1;
            }

            string program = Path.GetFullPath(args[0]);

            // Each named mutex that a live process holds gets one of the same name here, held for
            // the life of this process (as the other process's is, on Windows, while it keeps it).
            var buffer = new byte[65536];
            int length = quarevia_win32_existing_mutexes(buffer, buffer.Length);
            var mutexes = new List<Mutex>();
            foreach (string name in Encoding.UTF8.GetString(buffer, 0, length).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                mutexes.Add(new Mutex(false, name));
            }
            NamedEvents.JoinAll();

            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(program),
                ConfigurationFile = program + ".config"
            };
            AppDomain domain = AppDomain.CreateDomain(Path.GetFileName(program), null, setup);
            domain.DoCallBack(MessageDispatcher.Install);
            domain.DoCallBack(WindowCalls.Install);
            int exitCode = domain.ExecuteAssembly(program, args.Skip(1).ToArray());
            GC.KeepAlive(mutexes);
            return exitCode;
        }
    }
}
