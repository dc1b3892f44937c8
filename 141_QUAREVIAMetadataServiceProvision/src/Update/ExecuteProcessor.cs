/*
 * Runs an external program as an activation step of the updater block. Init reads the file name,
 * working directory and arguments from the processor's configuration elements and resolves them.
 * Execute validates those values, starts the process and waits for it. Placeholders for the
 * application and download directories are expanded in all three values, and a relative file name
 * is taken from the download directory. A non-zero exit code is turned into an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.ApplicationBlocks.Updater;
using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace QUAREVIA.Metadata.Service.Provisioning.Update
{
    /// <summary>
    /// updater processor
    /// </summary>
    public class ExecuteProcessor : IActivationProcessor
    {
        private string _fileName = string.Empty;

        private string _arguments = string.Empty;

        private string _workDir = string.Empty;

        private const string APP_DIR = "%appdir%";

        private const string DOWNLOAD_DIR = "%downloaddir%";

        private const string POST_UPDATE_DIR = "\\~post_update~";

        /// <summary>
        /// Replaces every occurrence of the two placeholders, ignoring case, one match at a time;
        /// for example "%AppDir%\setup.exe" with applicationDir "C:\App" becomes
        /// "C:\App\setup.exe".
        /// </summary>
        private string expandDirs(string str, string applicationDir, string downloadDir)
        {
            string s = str;
            int pos;
            // expand application dir
            while ((pos = s.IndexOf(APP_DIR, StringComparison.InvariantCultureIgnoreCase)) >= 0)
            {
                s = s.Remove(pos, APP_DIR.Length);
                s = s.Insert(pos, applicationDir);
            }

            // expand local dir
            while ((pos = s.IndexOf(DOWNLOAD_DIR, StringComparison.InvariantCultureIgnoreCase)) >= 0)
            {
                s = s.Remove(pos, DOWNLOAD_DIR.Length);
                s = s.Insert(pos, downloadDir);
            }

            return s;
        }

        #region IActivationProcessor Members

        public void Init(ActivationProcessorProviderData data, UpdaterTask task)
        {
            string downloadsDir = task.DownloadFilesBase;
            string applicationDir = Path.GetFullPath(task.Manifest.Application.Location);
            // A location ending in the post-update folder is cut back to its parent, so
            // "C:\App\~post_update~" gives "C:\App".
            if (applicationDir.EndsWith(POST_UPDATE_DIR))
            {
                applicationDir = applicationDir.Substring(0, applicationDir.LastIndexOf(POST_UPDATE_DIR));
            }
            // Element names are matched case-insensitively; unknown elements are ignored, and a
            // repeated element overwrites the earlier value.
            foreach (global::System.Xml.XmlNode node in data.AnyElement.ChildNodes)
            {
                switch (node.LocalName.ToLowerInvariant())
                {
                    case "filename":
                        _fileName = node.InnerText.Trim();
                        break;
                    case "workdir":
                        _workDir = node.InnerText.Trim();
                        break;
                    case "arguments":
                        _arguments = node.InnerText.Trim();
                        break;
                }
            }
            _fileName = expandDirs(_fileName, applicationDir, downloadsDir);
            _workDir = expandDirs(_workDir, applicationDir, downloadsDir);
            _arguments = expandDirs(_arguments, applicationDir, downloadsDir);
            // Expansion runs before this check, so a value beginning with %appdir% counts as
            // rooted once it has been replaced.
            if (!Path.IsPathRooted(_fileName))
            {
                _fileName = Path.Combine(downloadsDir, _fileName);
            }
            if (_workDir.Length == 0)
            {
                _workDir = downloadsDir;
            }
        }

        public void PrepareExecution()
        {
            // Nothing to do
        }

        public void Execute()
        {
            if (_fileName.Length == 0)
                throw new ArgumentException(Resource.ResourceManager[Resource.MessageKey.ExecuteProcessor_Init_FileName],
                    "fileName");
            if (!File.Exists(_fileName))
                throw new ArgumentException(string.Format("File {0} doesn't exists", _fileName), "fileName");
            if (!Directory.Exists(_workDir))
                throw new ArgumentException(string.Format("Directory {0} doesn't exists", _workDir), "workDir");
            ProcessStartInfo psi = new ProcessStartInfo(_fileName, _arguments);
            psi.WorkingDirectory = _workDir;
            // With UseShellExecute false the file is started directly as an executable, and
            // WorkingDirectory applies to the new process.
            psi.UseShellExecute = false;
            using (Process proc = Process.Start(psi))
            {
                // Blocks with no timeout until the program exits; any non-zero exit code fails the
                // activation step.
                proc.WaitForExit();
                if (proc.ExitCode != 0)
                    throw new Exception(string.Format("Process {0} exited with code {1}", _fileName, proc.ExitCode));
            }
        }

        public void OnError()
        {
            // Nothing to do here
        }

        #endregion
    }
}
