// Stand-in for the native host application (not part of this code and not rebuilt): the user's symbol
// groups, which the host keeps (Private/SymbolGroups.ini), and its resolution of the symbols typed
// into a group against its market data.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.SymbolGroup.COMContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The symbol groups of the user, in the order they were added, written back to their file at
    /// each change. The file has a section per group and a line per symbol,
    /// <c>Symbol=DisplayName,Commodity</c> (1 for a commodity); descriptions are not kept, so an
    /// editor resolves the symbols again when it shows a group.
    /// </summary>
    public sealed class HostSymbolGroups
    {
        private const string UNKNOWN_SYMBOL_MESSAGE = "Unknown symbol.";

        private readonly string _fileName;
        private readonly HostMarketData _marketData;
        private readonly List<KeyValuePair<string, List<SymbolInfo>>> _groups = new List<KeyValuePair<string, List<SymbolInfo>>>();

        /// <summary>
        /// Reads the groups of the file (none if it does not exist yet); symbols resolve against
        /// <paramref name="marketData"/>.
        /// </summary>
        public HostSymbolGroups(string fileName, HostMarketData marketData)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
            _marketData = QUAREVIAUtils.EnsureArgumentNotNull(marketData, "marketData");
            if (File.Exists(_fileName))
            {
                read();
            }
        }

        /// <summary>Raised after a group was added, changed or deleted.</summary>
        public event EventHandler Changed;

        /// <summary>The names of the groups.</summary>
        public string[] GroupNames
        {
            get { return _groups.Select(g => g.Key).ToArray(); }
        }

        /// <summary>The symbols of the group, none for a group that does not exist.</summary>
        public SymbolInfo[] GetSymbols(string groupName)
        {
            int index = indexOf(groupName);
            return index < 0 ? new SymbolInfo[0] : _groups[index].Value.ToArray();
        }

        /// <summary>Adds the group (or replaces a group of that name) and saves.</summary>
        public void Add(string groupName, SymbolInfo[] symbols)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(groupName, "groupName");
            int index = indexOf(groupName);
            var group = new KeyValuePair<string, List<SymbolInfo>>(groupName, new List<SymbolInfo>(symbols ?? new SymbolInfo[0]));
            if (index < 0)
            {
                _groups.Add(group);
            }
            else
            {
                _groups[index] = group;
            }

            save("added", groupName);
        }

        /// <summary>Renames the group, replaces its symbols and saves; adds it if it does not exist.</summary>
        public void Change(string groupNameOld, string groupNameNew, SymbolInfo[] symbols)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(groupNameNew, "groupNameNew");
            int index = indexOf(groupNameOld);
            if (index < 0)
            {
                Add(groupNameNew, symbols);
                return;
            }

            _groups[index] = new KeyValuePair<string, List<SymbolInfo>>(groupNameNew, new List<SymbolInfo>(symbols ?? new SymbolInfo[0]));
            save("changed", groupNameOld + " -> " + groupNameNew);
        }

        /// <summary>Deletes the group and saves.</summary>
        public void Delete(string groupName)
        {
            int index = indexOf(groupName);
            if (index >= 0)
            {
                _groups.RemoveAt(index);
                save("deleted", groupName);
            }
        }

        /// <summary>
        /// Resolves a typed symbol against the market data: a contract by its symbol, a commodity by
        /// the prefix of its futures (described by its front contract). Returns false, with the
        /// typed symbol and the error message, for a symbol the host does not know.
        /// </summary>
        public bool Resolve(bool isCommodity, string proposedName, out SymbolInfo symbol, out string errorMessage)
        {
            string name = (proposedName ?? string.Empty).Trim();
            HostInstrument instrument = isCommodity
                ? _marketData.Instruments.Where(i => i.Kind == "Future" && i.Symbol.StartsWith(name, StringComparison.OrdinalIgnoreCase) && name.Length > 0)
                    .OrderBy(i => i.Expiry).FirstOrDefault()
                : _marketData.Find(name);

            symbol = new SymbolInfo { Name = name, DisplayName = name, IsCommodity = isCommodity };
            if (instrument == null)
            {
                errorMessage = UNKNOWN_SYMBOL_MESSAGE;
                return false;
            }

            if (!isCommodity)
            {
                symbol.Name = symbol.DisplayName = instrument.Symbol;
            }
            symbol.Description = instrument.Description;
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// The instruments a group's symbol stands for: the contract, or every future of a commodity.
        /// </summary>
        public IEnumerable<HostInstrument> GetInstruments(SymbolInfo symbol)
        {
            if (!symbol.IsCommodity)
            {
                HostInstrument instrument = _marketData.Find(symbol.Name);
                return instrument == null ? Enumerable.Empty<HostInstrument>() : new[] { instrument };
            }

            return _marketData.Instruments.Where(i => i.Kind == "Future" && i.Symbol.StartsWith(symbol.Name, StringComparison.OrdinalIgnoreCase));
        }

        private int indexOf(string groupName)
        {
            return _groups.FindIndex(g => string.Equals(g.Key, groupName, StringComparison.Ordinal));
        }

        private void read()
        {
            List<SymbolInfo> symbols = null;
            foreach (string rawLine in File.ReadAllLines(_fileName))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";", StringComparison.Ordinal))
                {
                    continue;
                }

                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    symbols = new List<SymbolInfo>();
                    _groups.Add(new KeyValuePair<string, List<SymbolInfo>>(line.Substring(1, line.Length - 2), symbols));
                    continue;
                }

                int equals = line.LastIndexOf('=');
                if (symbols == null || equals <= 0)
                {
                    Log.Warn("[HostSymbolGroups.read] Line '{0}' of '{1}' is skipped.", line, _fileName);
                    continue;
                }

                string[] values = line.Substring(equals + 1).Split(',');
                symbols.Add(new SymbolInfo
                {
                    Name = line.Substring(0, equals).Trim(),
                    DisplayName = values[0].Trim(),
                    IsCommodity = values.Length > 1 && values[1].Trim() == "1",
                });
            }
        }

        private void save(string change, string groupName)
        {
            var text = new StringBuilder();
            text.AppendLine("; The user's symbol groups, kept by the host: [group name], then Symbol=DisplayName,Commodity (1 or 0).");
            foreach (KeyValuePair<string, List<SymbolInfo>> group in _groups)
            {
                text.AppendFormat("[{0}]", group.Key).AppendLine();
                foreach (SymbolInfo symbol in group.Value)
                {
                    text.AppendFormat("{0}={1},{2}", symbol.Name, symbol.DisplayName, symbol.IsCommodity ? 1 : 0).AppendLine();
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            File.WriteAllText(_fileName, text.ToString());
            Log.Info("[HostSymbolGroups.save] Group '{0}' {1}; {2} groups kept in '{3}'.", groupName, change, _groups.Count, _fileName);
            EventsHelper.SafeInvoke(Changed, this, EventArgs.Empty);
        }
    }
}
