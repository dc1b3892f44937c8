namespace SupportTools.Tests.FileManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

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
    /// while the transmitter sends them in chunks.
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
                byte[] content = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(report, content);
                var center = new UploadingCenter();
                var configuration = new AgentFtsConfiguration(BinaryDataUploadMode.CeFTS, 0, Path.Combine(root, "FtsJobsFiles"), TimeSpan.FromDays(1));

                DataUploadSchedulingResult scheduled;
                using (var manager = new DataUploadManager(configuration))
                {
                    scheduled = manager.ScheduleUpload(new[]
                    {
                        BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Binary Data", new FileReference(report)),
                        BaseComponent.CreateDataElement(DataElementSourceKind.ExternalComponent, 1, "Customer Message", "it froze"),
                    }, FileActionOnFtsUpload.Copy, true);
                }

                Assert.IsTrue(File.Exists(report), "a copied file stays where it was");
                var reference = (FileReference)scheduled.DataElements.Single(element => element.Name == "Binary Data").Value;
                Assert.AreEqual("it froze", scheduled.DataElements.Single(element => element.Name == "Customer Message").Value);
                List<object> jobs = scheduled.SchedulingInfo.ToList();
                Assert.AreEqual(1, jobs.Count, "all files of one report go in one job");

                var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                using (BaseFileTransmitter transmitter = DataUploadManager.CreateFileTransmitter(5, BinaryDataUploadMode.CeFTS,
                    (ICenterActionHandler)center.GetTransparentProxy(), DataTransferRate.FromKilobytesPerSecond(100000)))
                {
                    new FilesTransferMonitor(worker).Execute(new FilesTransferParameters(transmitter, jobs[0]), new DoWorkEventArgs(null));
                }

                CollectionAssert.AreEqual(content, center.Uploaded[reference.BitsTransferInfo.FileName].ToArray());
                Assert.AreEqual(reference.BitsTransferInfo.BytesTotal, content.Length);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The center's file transfer calls: chunks of a file are appended under its name for the
        /// account 5.
        /// </summary>
        private sealed class UploadingCenter : RealProxy
        {
            public readonly Dictionary<string, List<byte>> Uploaded = new Dictionary<string, List<byte>>();

            public UploadingCenter()
                : base(typeof(ICenterActionHandler))
            {
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                Assert.AreEqual(5, call.Args[0], "the account of the transmitter");
                string fileName = (string)call.Args[1];
                List<byte> data;
                Uploaded.TryGetValue(fileName, out data);
                switch (call.MethodName)
                {
                    case "GetFileUploadState":
                        break;
                    case "UploadFileChunk":
                        if (data == null)
                        {
                            Uploaded[fileName] = data = new List<byte>();
                        }

                        data.AddRange((byte[])call.Args[2]);
                        break;
                    default:
                        throw new NotSupportedException(call.MethodName);
                }

                var state = data == null ? new FileUploadState(FileUploadStatus.NotFound, 0) : new FileUploadState(FileUploadStatus.InProgress, data.Count);
                return new ReturnMessage(state, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
