// Stand-in for the ThisAddIn class the Office host's add-in runtime (VSTO) gives an add-in: Excel's
// Application, the synchronization context of Excel's thread, and the add-in's error report.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;

namespace Excel2IC
{
    /// <summary>
    /// The loaded add-in as the Office host creates it: on Excel's thread, with Excel's Application.
    /// </summary>
    public class ThisAddIn
    {
        /// <summary>The name of the log file an error report is appended to in each log folder.</summary>
        public const string LOG_FILE_NAME = "Excel2IC.log";

        /// <summary>
        /// Creates the add-in for Excel's <paramref name="application"/> on the calling thread,
        /// whose synchronization context becomes the add-in's.
        /// </summary>
        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            SyncContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>The Excel the add-in runs in.</summary>
        public Excel.Application Application { get; private set; }

        /// <summary>The context of Excel's thread, on which the add-in touches Excel.</summary>
        public SynchronizationContext SyncContext { get; private set; }

        /// <summary>
        /// Appends the message and the exception to the log file in each of the folders; with no
        /// folders, the report goes to the error output.
        /// </summary>
        public void ReportError(ICollection<string> folders, string message, Exception ex)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "{0:u} {1}{2}{3}{2}", DateTime.Now, message, Environment.NewLine, ex);
            if (folders == null || folders.Count == 0)
            {
                Console.Error.Write(text);
                return;
            }

            foreach (string folder in folders)
            {
                try
                {
                    File.AppendAllText(Path.Combine(folder, LOG_FILE_NAME), text);
                }
                catch (IOException)
                {
                    Console.Error.Write(text);
                }
            }
        }
    }
}
