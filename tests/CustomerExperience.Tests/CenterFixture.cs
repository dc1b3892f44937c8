/*
 * Sets up isolated files and a port for one test: a unique temp root with center and home
 * subdirectories, a loopback port found free at construction, and the shipped center data copied
 * without its accounts file. ComponentConfiguration writes the agent's XML pointing at that port,
 * and StartCenter runs a CenterServer over the center directory. ReadCenterFile and WaitFor let
 * tests poll the files the server writes. Nested using blocks dispose the server before Dispose
 * deletes the whole root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using CECenter;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// A temporary data folder for the center stand-in, a free port on 127.0.0.1 and the agent
    /// home directory whose component configuration points at it.
    /// </summary>
    internal sealed class CenterFixture : IDisposable
    {
        public CenterFixture()
        {
            // A GUID in N format gives each fixture a fresh folder, so tests never share center
            // files.
            Root = Path.Combine(Path.GetTempPath(), "ce-tests-" + Guid.NewGuid().ToString("N"));
            CenterDirectory = Path.Combine(Root, "center");
            HomeDirectory = Path.Combine(Root, "home");
            Directory.CreateDirectory(CenterDirectory);
            Directory.CreateDirectory(HomeDirectory);

            // Port 0 makes the OS pick a free loopback port. The listener is stopped at once so
            // the center can bind that port later.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The shipped data without its accounts: the agents here register their clients.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CECenterData");
            // With no accounts.txt at the start, non-empty content in that file later shows that
            // an agent registered.
            foreach (string file in Directory.GetFiles(shipped).Where(file => Path.GetFileName(file) != "accounts.txt"))
            {
                File.Copy(file, Path.Combine(CenterDirectory, Path.GetFileName(file)));
            }
        }

        public string Root { get; private set; }

        public string CenterDirectory { get; private set; }

        public string HomeDirectory { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// The agent's component configuration for this center with the given extra arguments.
        /// </summary>
        public string ComponentConfiguration(string extraArguments)
        {
            // extraArguments is inserted raw inside the component element, so it must be
            // well-formed argument XML. The port is the one found free in the constructor.
            return "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">"
                + "<component name=\"CustomerExperienceAgent\" type=\"QUAREVIA.CustomerExperience.Agent.CustomerExperienceAgent, QUAREVIA.CustomerExperience.Agent\">"
                + "<argument name=\"ce-center-address\" value=\"127.0.0.1\" />"
                + "<argument name=\"ce-center-port\" value=\"" + Port + "\" />"
                + "<argument name=\"account-system\" value=\"FQDN\" />"
                + extraArguments
                + "</component></configuration>";
        }

        public CenterServer StartCenter()
        {
            var server = new CenterServer(CenterDirectory);
            // Start binds the fixture's port. The caller disposes the returned server, usually in
            // a using block.
            server.Start(Port);
            return server;
        }

        public string ReadCenterFile(string name)
        {
            string file = Path.Combine(CenterDirectory, name);
            // A missing file reads as empty, so a poll for Length > 0 keeps waiting until the
            // server creates the file.
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            // The condition is checked, then the deadline, then a 100 ms sleep. A 10-second
            // timeout gives about 100 checks, and the result is true if any check passes before
            // the deadline has gone by.
            DateTime end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }

                Thread.Sleep(100);
            }

            return true;
        }

        public void Dispose()
        {
            try
            {
                // The delete is recursive. An IOException is ignored so cleanup cannot fail the
                // test, and the folder then stays in temp.
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
