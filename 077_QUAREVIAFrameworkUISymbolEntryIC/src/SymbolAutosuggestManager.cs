/*
 * Merges recently used entries with symbols loaded from a file into one bounded suggestion list.
 * The constructor loads both sources. If the symbol file fails to load, Available stays false and
 * every public call then fails verification; if only the MRU file fails, the failure is logged and
 * the manager still works. AddMruItem records an entry and persists it straight away.
 * GetAutosuggestItemsAsync wraps the synchronous merge in GetAutosuggestItems as a task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Autosuggest;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    public class SymbolAutosuggestManager : IAutosuggestManager
    {
        #region Public methods

        public SymbolAutosuggestManager(string mruFilePath, string symbolFilePath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(mruFilePath, "mruFilePath");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbolFilePath, "symbolFilePath");

            MaxDisplayItemCount = 6;
            _symbolDataSource = new SymbolDataSource(symbolFilePath);
            // The MRU list keeps up to 100 entries, although only a handful are shown at a time.
            _mruDataSource = new MruDataSource(mruFilePath) {MaxItemCount = DefaultMruItemCount};

            // All load errors are caught inside, so bad files do not make construction throw; only
            // the path checks above can.
            tryLoadState();
        }

        public bool Available { get; private set; }

        public int MaxDisplayItemCount { get; set; }

        public void AddMruItem(string text)
        {
            QUAREVIAUtils.Verify(Available, "Autosuggest functionality is not available.");
            _mruDataSource.AddItem(text);

            // A failed save is only logged; the new item stays in the in-memory list and is shown
            // in later suggestions.
            try
            {
                _mruDataSource.SaveState();
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "SymbolAutosuggestManager MruDataSource.SaveState failed.");
            }
        }

        public Task<AutosuggestTextItem[]> GetAutosuggestItemsAsync(string text, CancellationToken cancellationToken)
        {
            QUAREVIAUtils.Verify(Available, "Autosuggest functionality is not available.");
            // Built with the Task constructor, so the task is not started: the caller must start
            // it. If the token is already cancelled when the task starts, it ends cancelled
            // without running.
            return new Task<AutosuggestTextItem[]>(state => GetAutosuggestItems(text, cancellationToken), text, cancellationToken);
        }

        #endregion

        #region Internal helpers

        internal AutosuggestTextItem[] GetAutosuggestItems(string text, CancellationToken cancellationToken)
        {
            // With 6 display slots, MRU gets 3 and symbols get 3; an odd count gives the extra
            // slot to symbols.
            int maxMruItemCount = MaxDisplayItemCount/2;
            int maxSugItemCount = MaxDisplayItemCount - maxMruItemCount;

            var mruItems = _mruDataSource.FindItems(text, MaxDisplayItemCount, cancellationToken);
            var sugItems = _symbolDataSource.FindItems(text, MaxDisplayItemCount, cancellationToken);

            // A query with no word characters (empty, or only delimiters) gives every slot to MRU
            // entries.
            if (WordSplitter.Split(text, true).Length == 0)
            {
                maxMruItemCount = MaxDisplayItemCount;
                maxSugItemCount = 0;
            }

            var result = new System.Collections.Generic.List<AutosuggestTextItem>();

            // Unused symbol slots move to MRU. Example: with 6 slots and 1 symbol match, MRU may
            // fill 3 + 2 = 5.
            int spareSugSlotCount = maxSugItemCount - sugItems.Length;
            if (spareSugSlotCount > 0)
            {
                maxMruItemCount += spareSugSlotCount;
            }

            // Merge items. It is assumed mruItems contains the most recent items first.
            for (int mruIndex = 0; maxMruItemCount > 0 && mruIndex < mruItems.Length; mruIndex++)
            {
                var mruItem = mruItems[mruIndex];

                // Search in sugItems for the same (duplicated) item
                if (!sugItems.Any(item => item.DisplayText.Equals(mruItem.DisplayText, System.StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(mruItem);
                    maxMruItemCount--;
                }
            }

            // MRU slots left unfilled pass back to symbols. Example: with 6 symbol matches and 1
            // MRU entry, MRU uses 1 of 3, so up to 5 symbols are added.
            maxSugItemCount += maxMruItemCount;
            for (int sugIndex = 0; maxSugItemCount > 0 && sugIndex < sugItems.Length; maxSugItemCount--, sugIndex++)
            {
                result.Add(sugItems[sugIndex]);
            }

            // Cancellation is checked only after the merge; both matchers also receive the token.
            cancellationToken.ThrowIfCancellationRequested();

            return result.ToArray();
        }
        
        #endregion

        #region Private helpers

        private void tryLoadState()
        {
            try
            {
                _symbolDataSource.LoadState();

                try
                {
                    // Nested try: an MRU load failure is only a warning and does not stop
                    // Available from being set.
                    _mruDataSource.LoadState();   
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "SymbolAutosuggestManager MruDataSource.LoadState failed.");
                }
                
                Available = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SymbolAutosuggestManager initialization failed.");
            }
        }

        #endregion

        #region Fields

        private const int DefaultMruItemCount = 100;
        private const int DefaultMaxDisplayItemCount = 6;

        private readonly MruDataSource _mruDataSource;
        private readonly SymbolDataSource _symbolDataSource;

        #endregion
    }
}
