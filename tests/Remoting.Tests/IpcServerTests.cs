/*
 * Starts an IpcServer in the test process for the Echo type, then acts as its own client to check
 * that the readiness event is set and that a remote call returns. A fresh GUID suffix makes the
 * server name, event name and port name unique for each run, so that named kernel objects and IPC
 * ports do not collide.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Service.Remoting;

namespace Remoting.Tests
{
    /// <summary>The object a client reaches through the server.</summary>
    public class Echo : MarshalByRefObject
    {
        public string Say(string text)
        {
            return "echo " + text;
        }
    }

    [TestFixture]
    public class IpcServerTests
    {
        [Test]
        public void ServedObjectIsReachedByClientAndReadinessIsSignalled()
        {
            string id = Guid.NewGuid().ToString("N");
            using (var initialized = new EventWaitHandle(false, EventResetMode.ManualReset, "init" + id))
            {
                // The client side: a process that reaches the server registers an IPC client channel.
                ChannelServices.RegisterChannel(new IpcClientChannel(new System.Collections.Hashtable { { "name", "cli" + id } }, new BinaryClientFormatterSinkProvider()), false);
                // The port and URL patterns keep a {0} placeholder. The lookup below fills it with
                // the current process id, so the test expects the server to format both with its
                // own process id.
                var server = new IpcServer("srv" + id, "init" + id, "port" + id + "_{0}", "Echo", "ipc://port" + id + "_{0}/Echo");
                server.Start(typeof(Echo));
                try
                {
                    // WaitOne(0) does not block, so the event must already be set when Start
                    // returns.
                    Assert.IsTrue(initialized.WaitOne(0), "the server signals that remoting is up");

                    int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
                    var echo = (Echo)Activator.GetObject(typeof(Echo), "ipc://port" + id + "_" + pid + "/Echo");
                    Assert.AreEqual("echo hi", echo.Say("hi"));
                }
                finally
                {
                    server.Stop();
                }
            }
        }
    }
}
