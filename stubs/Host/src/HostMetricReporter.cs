// Stand-in for the native host application (not part of this code and not rebuilt): its usage metric
// reporter (088's CMetricReporter wraps the host's), which here appends each report to a file of the log folder.

using System;
using System.Globalization;
using System.IO;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.MetricsContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Keeps each usage metric the client reports (category, action, label) as a tab-separated,
    /// time-stamped line of the metrics file.
    /// </summary>
    public sealed class HostMetricReporter : IMetricReporter
    {
        private readonly object _sync = new object();
        private readonly string _fileName;

        /// <summary>Appends the reports to <paramref name="fileName"/>.</summary>
        public HostMetricReporter(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        /// <inheritdoc />
        public void Report(string category, string action, string label)
        {
            lock (_sync)
            {
                File.AppendAllText(_fileName, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}{4}",
                    DateTime.Now, category, action, label, Environment.NewLine));
            }
        }
    }
}
