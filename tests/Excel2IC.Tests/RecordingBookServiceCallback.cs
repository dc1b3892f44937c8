using System;
using System.Collections.Generic;
using System.Linq;
using Excel2IC;

namespace Excel2IC.Tests
{
    /// <summary>
    /// A client of the book service: records what the add-in sends it, as text ("value 1 42.5",
    /// "format 1 2/0", "range 1 0 2024-01-02T10:00 1.5;2.5 | ...", "error 1 ..."); throws
    /// <see cref="Failure"/> from each call once set (a client whose channel broke).
    /// </summary>
    internal sealed class RecordingBookServiceCallback : IBookServiceCallback
    {
        public readonly List<string> Calls = new List<string>();

        public Exception Failure;

        public void OnValueFormatChanged(int subscriptionId, ValueFormat[] formats)
        {
            record("format {0} {1}", subscriptionId, string.Join(" ", formats.Select(f => f.DecimalPlaces + "/" + f.Scale)));
        }

        public void OnCellValueChanged(int subscriptionId, string newValue)
        {
            record("value {0} {1}", subscriptionId, newValue);
        }

        public void OnRangeValuesChanged(int subscriptionId, int startRowIndex, DateTime[] times, double[][] newValues)
        {
            record("range {0} {1} {2}", subscriptionId, startRowIndex,
                string.Join(" | ", times.Select((time, i) => time.ToString("yyyy-MM-ddTHH:mm") + " " + string.Join(";", newValues[i]))));
        }

        public void OnError(int subscriptionId, string error)
        {
            record("error {0} {1}", subscriptionId, error);
        }

        public void OnBookClose()
        {
            record("close");
        }

        private void record(string format, params object[] args)
        {
            if (Failure != null)
            {
                throw Failure;
            }
            Calls.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
        }
    }
}
