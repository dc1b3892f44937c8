namespace SupportTools.Tests.FileManager
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using ICSharpCode.SharpZipLib.Zip;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.Common;
    using QUAREVIA.ICSupportTools.FileManager;

    /// <summary>
    /// The file manager's restore of the settings folder (Private of the client installation copy)
    /// from a backup, with the test as the running application: it answers PREPARE_TO_RESTORE with
    /// READY_TO_RESTORE and notes RESTORE_ENDED, the messages coming through this thread's message
    /// loop, as in both processes.
    /// </summary>
    [TestFixture]
    public class BackupManagerTests
    {
        private string _privatePath;
        private string _backupFile;
        private ZallabexInterTaskMessenger _application;
        private bool _restoreEnded;
        private SynchronizationContext _previousContext;

        [SetUp]
        public void SetUp()
        {
            // The messengers' windows set this thread's context to Windows Forms; the context is
            // given back afterwards, as the other tests wait on this thread without a message loop.
            _previousContext = SynchronizationContext.Current;
            FileManagerContext.Initialize();
            _privatePath = FileManagerContext.PrivatePath.TrimEnd('/', '\\');
            _backupFile = Path.Combine(Path.GetTempPath(), "fm-backup-" + Guid.NewGuid().ToString("N") + ".zip");
            _restoreEnded = false;
            _application = new ZallabexInterTaskMessenger();
            _application.QuareviaIntertaskMessageRecieved += (sender, args) =>
            {
                if (args.WParam == ZallabexInterTaskMessage.CQGPC_IT_PREPARE_TO_RESTORE)
                {
                    _application.Send(ZallabexInterTaskMessage.CQGPC_IT_READY_TO_RESTORE);
                }

                _restoreEnded |= args.WParam == ZallabexInterTaskMessage.CQGPC_IT_RESTORE_ENDED;
            };
        }

        [TearDown]
        public void TearDown()
        {
            _application.Dispose();
            SynchronizationContext.SetSynchronizationContext(_previousContext);
            File.Delete(_backupFile);
            string previousSettingsPath = _privatePath + ".FA";
            if (File.Exists(previousSettingsPath))
            {
                File.Delete(previousSettingsPath);
            }

            if (Directory.Exists(previousSettingsPath))
            {
                Directory.Delete(_privatePath, true);
                Directory.Move(previousSettingsPath, _privatePath);
            }
        }

        [Test]
        public void RestoreThatCannotMoveTheSettingsFolderAwayStillEnds()
        {
            writeBackup("Private/mainfrm.sav");
            // A file in the place of the old settings' folder: the folder can't be moved there.
            File.WriteAllText(_privatePath + ".FA", "in the way");

            Exception failure = restore(newBackupManager(), () => { });

            StringAssert.Contains("Failed to move", failure.Message);
            Assert.IsTrue(_restoreEnded, "the application is told the restore ended");
        }

        [Test]
        public void RestoreOfABackupWithoutSettingsEndsAndKeepsTheSettings()
        {
            writeBackup("Private/layout.ini");

            Exception failure = restore(newBackupManager(), () => { });

            StringAssert.Contains("Incorrect backup file content", failure.Message);
            Assert.IsTrue(File.Exists(Path.Combine(_privatePath, "quarevia.ini")), "the settings are back");
            Assert.IsTrue(_restoreEnded, "the application is told the restore ended");
        }

        [Test]
        public void PausedRestoreUnpacksNothingUntilItResumes()
        {
            writeBackup("Private/mainfrm.sav", "Private/layout.ini");
            LongOperation manager = newBackupManager();
            manager.IsPaused = true;
            DateTime unpackingFrom = DateTime.MaxValue;
            bool unpackedWhilePaused = false;

            // Once the settings were moved aside and the folder made anew, unpacking would start.
            Exception failure = restore(manager, () =>
            {
                if (unpackingFrom == DateTime.MaxValue && Directory.Exists(_privatePath + ".FA") && Directory.Exists(_privatePath))
                {
                    unpackingFrom = DateTime.Now;
                }

                if (manager.IsPaused && unpackingFrom < DateTime.Now.AddSeconds(-2))
                {
                    unpackedWhilePaused = File.Exists(Path.Combine(_privatePath, "layout.ini"));
                    manager.IsPaused = false;
                }
            });

            Assert.IsNull(failure);
            Assert.IsFalse(unpackedWhilePaused, "nothing is unpacked while the restore is paused");
            Assert.IsTrue(File.Exists(Path.Combine(_privatePath, "layout.ini")), "unpacked once resumed");
            Assert.IsTrue(_restoreEnded);
        }

        private static LongOperation newBackupManager()
        {
            Type managerType = Assembly.Load("QUAREVIA.ICSupportTools.FileManager").GetType("QUAREVIA.ICSupportTools.FileManager.BackupManager", true);
            return (LongOperation)Activator.CreateInstance(managerType, new BackgroundWorker());
        }

        private void writeBackup(params string[] names)
        {
            using (var zip = new ZipOutputStream(File.Create(_backupFile)))
            {
                foreach (string name in names)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] text = Encoding.ASCII.GetBytes(name);
                    zip.Write(text, 0, text.Length);
                }
            }
        }

        /// <summary>
        /// Restores on a thread of its own, as the wizard's worker does, while this thread runs the
        /// message loop (and the step) until the restore is over and has ended, or a minute passes.
        /// </summary>
        private Exception restore(LongOperation manager, Action step)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    manager.Execute(new BackupParameters(BackupCommand.Restore, _backupFile), new DoWorkEventArgs(null));
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.IsBackground = true;
            thread.Start();
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while ((thread.IsAlive || !_restoreEnded) && DateTime.Now < deadline)
            {
                step();
                Application.DoEvents();
                Thread.Sleep(20);
            }

            thread.Join();
            return failure;
        }
    }
}
