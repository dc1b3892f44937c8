using System;
using System.Collections.Generic;
using ADODB;

namespace OptionWindow.Tests
{
    /// <summary>
    /// Plays the host's market-data provider behind ADODB, as the host stand-in registers it: answers
    /// each command text whose first words it knows with the fields and rows of that request, and any
    /// other command with an error. Remembers the commands and the recordsets it filled.
    /// </summary>
    internal sealed class HostDataProvider : IDisposable
    {
        /// <summary>The provider name 017 puts into its connection string.</summary>
        public const string ProviderName = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";

        private readonly object _syncRoot = new object();
        private readonly List<KeyValuePair<string, Func<Recordset, Error>>> _answers = new List<KeyValuePair<string, Func<Recordset, Error>>>();
        private readonly List<string> _commands = new List<string>();
        private readonly List<Recordset> _recordsets = new List<Recordset>();

        public HostDataProvider()
        {
            ConnectionClass.RegisterProvider(ProviderName, answer);
        }

        /// <summary>Answers commands that start with <paramref name="prefix"/> with the given fields and rows.</summary>
        public void Answer(string prefix, string[] fields, params object[][] rows)
        {
            Answer(prefix, recordset =>
            {
                foreach (string field in fields)
                {
                    recordset.Fields.Append(field);
                }
                foreach (object[] row in rows)
                {
                    recordset.AddNew(row);
                }
                return null;
            });
        }

        /// <summary>Answers commands that start with <paramref name="prefix"/> by <paramref name="fill"/>.</summary>
        public void Answer(string prefix, Func<Recordset, Error> fill)
        {
            lock (_syncRoot)
            {
                _answers.Add(new KeyValuePair<string, Func<Recordset, Error>>(prefix, fill));
            }
        }

        public string[] Commands
        {
            get { lock (_syncRoot) return _commands.ToArray(); }
        }

        public Recordset[] Recordsets
        {
            get { lock (_syncRoot) return _recordsets.ToArray(); }
        }

        public void Dispose()
        {
            ConnectionClass.RegisterProvider(ProviderName, null);
        }

        private Error answer(string commandText, Recordset recordset)
        {
            Func<Recordset, Error> fill = null;
            lock (_syncRoot)
            {
                _commands.Add(commandText);
                _recordsets.Add(recordset);
                foreach (var entry in _answers)
                {
                    if (commandText.StartsWith(entry.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        fill = entry.Value;
                        break;
                    }
                }
            }
            return fill != null ? fill(recordset) : new Error("Unknown request: " + commandText, 1);
        }
    }
}
