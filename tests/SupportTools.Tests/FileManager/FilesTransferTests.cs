/*
 * Runs one upload end to end inside a temp folder: a 200000-byte report and a text message are
 * scheduled through DataUploadManager, then a CenterServer on a free loopback port receives the
 * file while FilesTransferMonitor executes the single scheduled job through a transmitter. The
 * checks cover the kept original, the unchanged text element, the job count and the bytes the
 * server stored. The temp folder is deleted in finally, whether or not an assertion failed.
 */
namespace SupportTools.Tests.FileManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;

    using CECenter;

    using NUnit.Framework;

    using QUAREVIA.CustomerExperience.Common;
    using QUAREVIA.CustomerExperience.Common.Configuration;
    using QUAREVIA.CustomerExperience.Common.Metadata;
    using QUAREVIA.CustomerExperience.Common.Upload;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.ICSupportTools.FileManager;

    /// <summary>
    /// The upload of a report's files to the center as the issue reporter does it: the files are
    /// scheduled, the stored element names the scheduled file, and the transfer monitor waits
    /// while the transmitter sends them in chunks to the center (the stand-in stubs/CECenter).
    /// </summary>
    [TestFixture]
    public class FilesTransferTests
    {
        [Test]
        public void ScheduledReportIsUploadedToTheCenterAndTheOriginalIsKept()
        {
            string root = Path.Combine(Path.GetTempPath(), "fm-upload-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                string report = Path.Combine(root, "report.zip");
                // Each byte is its index cast to byte, so values run 0 to 255 and repeat; any
                // lost, doubled or reordered chunk changes the comparison at the end.
                byte[] content = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(report, content);
                // The jobs folder lies under the temp root, so the finally block removes scheduled
                // job files too.
                var configuration = new AgentFtsConfiguration(BinaryDataUploadMode.CeFTS, 0, Path.Combine(root, "FtsJobsFiles"), TimeSpan.FromDays(1));

                DataUploadSchedulingResult scheduled;
                // The result is kept after the manager is disposed; only the returned elements and
                // job info are used afterwards.
                using (var manager = new DataUploadManager(configuration))
                {
                    scheduled = manager.ScheduleUpload(new[]
                    {
                        BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Binary Data", new FileReference(report)),
                        BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Customer Message", "it froze"),
                    }, FileActionOnFtsUpload.Copy, true);
                }

                Assert.IsTrue(File.Exists(report), "a copied file stays where it was");
                // The Binary Data element comes back holding a FileReference whose
                // BitsTransferInfo gives the file name the server stores it under and its byte
                // total.
                var reference = (FileReference)scheduled.DataElements.Single(element => element.Name == "Binary Data").Value;
                Assert.AreEqual("it froze", scheduled.DataElements.Single(element => element.Name == "Customer Message").Value);
                List<object> jobs = scheduled.SchedulingInfo.ToList();
                // The report and the message were scheduled together and give exactly one job,
                // which is handed to the monitor as jobs[0].
                Assert.AreEqual(1, jobs.Count, "all files of one report go in one job");

                string centerDirectory = Path.Combine(root, "center");
                // The server and the remote action handler use the same port, taken from freePort.
                int port = freePort();
                var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                using (var server = new CenterServer(centerDirectory))
                {
                    server.Start(port);
                    // The TCP channel is registered before the remote handler for the server's
                    // address is requested.
                    AgentRemoting.RegisterTcpChannel();
                    // The 5 passed here is the same number that names the server's upload folder
                    // read after the transfer.
                    using (BaseFileTransmitter transmitter = DataUploadManager.CreateFileTransmitter(5, BinaryDataUploadMode.CeFTS,
                        AgentRemoting.GetRemoteActionHandler("127.0.0.1", port), DataTransferRate.FromKilobytesPerSecond(100000)))
                    {
                        // Execute runs on this thread and returns once the monitor stops waiting;
                        // both usings then dispose the transmitter and stop the server before the
                        // files are read.
                        new FilesTransferMonitor(worker).Execute(new FilesTransferParameters(transmitter, jobs[0]), new DoWorkEventArgs(null));
                    }
                }

                // The center stand-in keeps the account's uploads in its data folder.
                CollectionAssert.AreEqual(content, File.ReadAllBytes(Path.Combine(centerDirectory, "uploads", "5", reference.BitsTransferInfo.FileName)));
                // The byte total recorded at scheduling equals the 200000 bytes written.
                Assert.AreEqual(reference.BitsTransferInfo.BytesTotal, content.Length);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static int freePort()
        {
            // Binding to port 0 lets the operating system choose a free port; the listener is
            // stopped at once so the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
