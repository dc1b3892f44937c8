/*
 * Keeps a most-recent-first list of entered symbol strings, stored one per line in a text file,
 * and answers queries through a matcher built over that list. LoadState must run before FindItems,
 * because only LoadState creates the matcher. After that, AddItem changes the list in memory and
 * SaveState writes it back in the same order that LoadState reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Autosuggest;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal class MruDataSource
    {
        public MruDataSource(string filePath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(filePath, "filePath");

            _filePath = filePath;
        }

        public int MaxItemCount { get; set; }

        /// <summary>
        /// Moves an existing entry, found case-insensitively, or inserts a new one at the front,
        /// then trims at most one entry from the end. Example with MaxItemCount 3 and [A, B, C]:
        /// adding "b" gives [b, A, C]; adding D then gives [D, b, A, C], and C is trimmed.
        /// </summary>
        public void AddItem(string item)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(item, "item");

            // If already exists, remove.
            int foundItemIndex = _items.FindIndex(i => string.Equals(item, i.GetValueFieldValue(), System.StringComparison.OrdinalIgnoreCase));
            if (foundItemIndex >= 0)
            {
                _items.RemoveAt(foundItemIndex);
            }

            _items.Insert(0, MruSymbolEntry.CreateEntry(item));
            if (_items.Count > MaxItemCount)
            {
                _items.RemoveAt(_items.Count - 1);
            }
        }

        public AutosuggestTextItem[] FindItems(string text, int itemCount, CancellationToken cancellationToken)
        {
            return _matcher.Matches(text, itemCount, cancellationToken);
        }

        /// <summary>
        /// Clears the list first, so a missing file leaves it empty rather than keeping old
        /// entries.
        /// </summary>
        public void LoadState()
        {
            _items.Clear();
            try
            {
                if (File.Exists(_filePath))
                {
                    foreach (var line in File.ReadAllLines(_filePath))
                    {
                        _items.Add(MruSymbolEntry.CreateEntry(line));   
                    }
                }
            }
            finally
            {
                // Built in finally so that a failed read still leaves a matcher over whatever
                // lines were added before the failure.
                _matcher = new AutosuggestItemMatcher(_items) {DefaultMarkup = AutosuggestItemMarkup.StartsWithSearchWord};
            }
        }

        /// <summary>
        /// Writes newest first, so a later LoadState restores the same order.
        /// </summary>
        public void SaveState()
        {
            File.WriteAllLines(_filePath, _items.Select(item => item.GetValueFieldValue()));
        }

        #region Fields

        private readonly List<MruSymbolEntry> _items = new List<MruSymbolEntry>();
        private AutosuggestItemMatcher _matcher;
        private readonly string _filePath;

        #endregion
    }
}
