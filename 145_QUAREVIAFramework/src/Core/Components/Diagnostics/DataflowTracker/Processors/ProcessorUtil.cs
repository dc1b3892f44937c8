namespace QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker.Processors
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;

    /// <summary>
    /// Helpers of the dataflow processors.
    /// </summary>
    public static class ProcessorUtil
    {
        /// <summary>
        /// Checkpoint times by checkpoint; a checkpoint reported more than once keeps its last time.
        /// </summary>
        public static IDictionary<DataflowCheckpoint, DateTime> ListOfPairsToDictionary(IList<KeyValuePair<DataflowCheckpoint, DateTime>> pairs)
        {
            Dictionary<DataflowCheckpoint, DateTime> dictionary = new Dictionary<DataflowCheckpoint, DateTime>();
            foreach (KeyValuePair<DataflowCheckpoint, DateTime> pair in pairs)
            {
                dictionary[pair.Key] = pair.Value;
            }

            return dictionary;
        }

        /// <summary>
        /// Checkpoint times by checkpoint; throws ArgumentException when a checkpoint was reported
        /// more than once.
        /// </summary>
        public static IDictionary<DataflowCheckpoint, DateTime> ListOfUniquePairsToDictionary(IList<KeyValuePair<DataflowCheckpoint, DateTime>> pairs)
        {
            Dictionary<DataflowCheckpoint, DateTime> dictionary = new Dictionary<DataflowCheckpoint, DateTime>();
            foreach (KeyValuePair<DataflowCheckpoint, DateTime> pair in pairs)
            {
                dictionary.Add(pair.Key, pair.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// The duration in milliseconds with three decimals, e.g. "12.345".
        /// </summary>
        public static string ConvertTimeSpanToString(TimeSpan timeSpan)
        {
            return timeSpan.TotalMilliseconds.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Appends a line to a file, creating the file when needed.
        /// </summary>
        public static void WriteLine(string fileName, string line)
        {
            File.AppendAllText(fileName, line + Environment.NewLine);
        }
    }
}
