/*
 * Copies selected settings from an old quarevia.ini into a new one as a long operation with its
 * own progress range. The sections come from the comma-separated MergedQuareviaIniSections
 * setting, and for each one the old file's keys overwrite the new file's keys where they are
 * missing or differ. Pause and stop are checked around each section. Any failure is logged as a
 * warning instead of thrown, so the caller goes on as if the merge had run.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.FileManager.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The QuareviaIniMerger class merges two quarevia.ini files.
    internal sealed class QuareviaIniMerger : LongOperation
    {
        public QuareviaIniMerger(BackgroundWorker worker, Range<int> progressRange)
            : base(worker, progressRange)
        {
        }

        /// <summary>
        /// For each section named in the MergedQuareviaIniSections setting, copies keys from the
        /// old ini whose values are missing or different in the new one. Keys that exist only in
        /// the new file are left alone.
        /// </summary>
        protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            QUAREVIAUtils.VerifyArgument(
                typeof(QuareviaIniMergeParameters).IsAssignableFrom(parameters.GetType()),
                "parameters must be of '{0}' type.",
                typeof(QuareviaIniMergeParameters));
            QUAREVIAUtils.VerifyArgumentNotNull(doWorkEventArgs, nameof(doWorkEventArgs));

            var mergeParameters = (QuareviaIniMergeParameters)parameters;
            const string quareviaIniFileName = "quarevia.ini";
            try
            {
                string sourceQuareviaIniPath = Path.Combine(mergeParameters.OldQuareviaIniDirectory, quareviaIniFileName);
                string destinationQuareviaIniPath = Path.Combine(mergeParameters.NewQuareviaIniDirectory, quareviaIniFileName);
                // If either file is missing, the merge ends with a warning and changes nothing;
                // the old file is checked first.
                if (File.Exists(sourceQuareviaIniPath) == false)
                {
                    Log.Warn("Old {0} not found at: {1}.", quareviaIniFileName, sourceQuareviaIniPath);
                    return;
                }

                if (File.Exists(destinationQuareviaIniPath) == false)
                {
                    Log.Warn("New {0} not found at: {1}.", quareviaIniFileName, destinationQuareviaIniPath);
                    return;
                }


                var sourceIniFile = new IniFile(sourceQuareviaIniPath);
                var destinationIniFile = new IniFile(destinationQuareviaIniPath);
                // Names are trimmed after splitting on commas, so "A, B" gives "A" and "B".
                string[] sections = Settings.Default.MergedQuareviaIniSections.SplitAndTrim(new[] { "," }, true);
                for (int i = 0; i < sections.Length; i++)
                {
                    WaitWhilePaused();
                    if (IsStopRequested)
                    {
                        // Sections merged before the stop stay written.
                        doWorkEventArgs.Cancel = true;
                        break;
                    }

                    string section = sections[i];

                    // The new file's section is read once before any writes, so comparisons use
                    // the values it had before this section was merged.
                    IDictionary<string, string> destinationSection = destinationIniFile.GetKeysAndValues(section);
                    foreach (var item in sourceIniFile.GetKeysAndValues(section))
                    {
                        // The comparison is ordinal and case-sensitive, so "Yes" against "yes" is
                        // rewritten.
                        if (!destinationSection.TryGetValue(item.Key, out var value) || value != item.Value)
                        {
                            destinationIniFile.WriteValue(section, item.Key, item.Value);
                        }
                    }

                    WaitWhilePaused();
                    if (!IsStopRequested)
                    {
                        // Progress uses the index before it advances: with 4 sections it reports
                        // 0, 25, 50 and 75.
                        OnProgress(i * 100 / sections.Length);
                    }
                }
            }
            catch (Exception e)
            {
                // Also reached when a read or write fails partway, which leaves the sections
                // merged up to that point.
                Log.Warn(e, "Failed to merge {0} files.", quareviaIniFileName);
            }
        }
    }

    // The QuareviaIniMergeParameters class contains the parameters required by
    // the QuareviaIniMerger's ExecuteInternal method.
    internal sealed class QuareviaIniMergeParameters
    {
        private readonly string _oldQuareviaIniDirectory;
        private readonly string _newQuareviaIniDirectory;

        public QuareviaIniMergeParameters(string oldQuareviaIniDirectory, string newQuareviaIniDirectory)
        {
            // The old directory is the merge source and the new one the destination; both must be
            // non-null and non-empty.
            _oldQuareviaIniDirectory = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(
                oldQuareviaIniDirectory,
                nameof(oldQuareviaIniDirectory));
            _newQuareviaIniDirectory = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(
                newQuareviaIniDirectory,
                nameof(newQuareviaIniDirectory));
        }

        public string OldQuareviaIniDirectory => _oldQuareviaIniDirectory;

        public string NewQuareviaIniDirectory => _newQuareviaIniDirectory;

        public override string ToString()
        {
            return String.Format(
                "OldQuareviaIniDirectory:{0},NewQuareviaIniDirectory:{1}",
                OldQuareviaIniDirectory,
                NewQuareviaIniDirectory);
        }
    }
}
