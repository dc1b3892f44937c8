/*
 * Holds the dialog's full list of column items and a filtered view of it, driven by a search
 * string. ApplyFilter normalizes the text, splits it into words and quoted phrases through
 * GetFilterWords and SplitOnPhrases, and re-filters the view with each item's IsMatch.
 * ColumnManagerDialogModel supplies items through ReplaceColumnItems, passing null to empty the
 * list while sources or enablement are loading. It sets the loading text through
 * SetNoColumnItemsMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    /// <summary>
    /// Implements <see cref="IColumnSelector"/> to be used by the Column
    /// Manager dialog.
    /// </summary>
    internal sealed class ColumnSelector : IColumnSelector
    {
        /// <summary>
        /// Every item from the last ReplaceColumnItems call; the filtered view is built over this
        /// collection in the constructor.
        /// </summary>
        private readonly CollectionBase<IColumnItem> _allColumnItems = new CollectionBase<IColumnItem>();
        private readonly FilteredCollectionWrapper<IColumnItem> _matchedColumnItems;
        /// <summary>
        /// Kept normalized, with leading spaces removed and in upper case, so it can be compared
        /// directly with normalized input; empty means no filter.
        /// </summary>
        private string _filterString = string.Empty;
        private string _noColumnItemsMessage;

        public ColumnSelector()
        {
            _matchedColumnItems = new FilteredCollectionWrapper<IColumnItem>(_allColumnItems);
        }

        /// <summary>
        /// Gets raised when NoColumnItemsMessage property value gets changed.
        /// </summary>
        public event EventHandler<EventArgs> NoColumnItemsMessageChanged;

        /// <summary>
        /// All source columns ordered by the priority matching the given filter string.
        /// </summary>
        IReadOnlyCollectionEx<IColumnItem> IColumnSelector.ColumnItems
        {
            get { return _matchedColumnItems; }
        }

        /// <summary>
        /// The message to be shown when there are no source columns available,
        /// otherwise empty or <c>null</c> string.
        /// </summary>
        string IColumnSelector.NoColumnItemsMessage
        {
            get { return _noColumnItemsMessage; }
        }

        /// <summary>
        /// Applies a filter to the underlying collection of all source columns
        /// and returns a filtered subcollection.
        /// </summary>
        /// <param name="filterString">The string containing a search mask.</param>
        /// <remarks>An empty or null string means no any filtering and reset of
        /// the search mask.</remarks>
        void IColumnSelector.ApplyFilter(string filterString)
        {
            // Null becomes empty and only leading spaces are removed, so "ab " and "AB" differ and
            // a trailing space still counts as a change.
            filterString = (filterString ?? string.Empty).TrimStart().ToUpper();
            if (filterString.Equals(_filterString))
            {
                return;
            }
            string prevFilterString = _filterString;
            _filterString = filterString;
            // The flag passed to the wrapper is false only when both filters are non-empty and the
            // new one contains the old, e.g. "PR" to "PRI"; going from "PRI" back to "PR", or to
            // or from empty, passes true.
            bool noCleaning = !string.IsNullOrEmpty(_filterString) &&
                              !string.IsNullOrEmpty(prevFilterString) &&
                              _filterString.Contains(prevFilterString);
            IList<string> filterWords = GetFilterWords(_filterString);
            // The words are upper case because the filter string was upper-cased above.
            _matchedColumnItems.ApplyFilter(item => item.IsMatch(filterWords), !noCleaning);
        }

        /// <summary>
        /// Words in the filter string.
        /// </summary>
        IList<string> IColumnSelector.GetAppliedFilterWords()
        {
            return GetFilterWords(_filterString);
        }

        /// <summary>
        /// Replaces the whole items collection with new <see cref="IColumnItem"/> items.
        /// </summary>
        /// <param name="columnItems"></param>
        public void ReplaceColumnItems(IEnumerable<ColumnItem> columnItems)
        {
            // Null empties the list instead of replacing it.
            if (columnItems == null)
            {
                _allColumnItems.Clear();
                return;
            }
            IEnumerable<IColumnItem> dynamicCastCollection = CollectionsUtil.ListDynamicCast<IColumnItem>(columnItems);
            _allColumnItems.ReplaceCollection(dynamicCastCollection);
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        /// <param name="noColumnItemsMessage">The string.</param>
        public void SetNoColumnItemsMessage(string noColumnItemsMessage)
        {
            // Null is stored as empty, and the event is raised on every call even when the text is
            // unchanged.
            _noColumnItemsMessage = noColumnItemsMessage ?? string.Empty;
            EventsHelper.InvokeEventHandler(NoColumnItemsMessageChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Text inside double quotes stays one verbatim entry and text outside is split on spaces,
        /// e.g. AB "C D" E gives AB, C D and E; without quotes the string is only split on spaces.
        /// </summary>
        internal static IList<string> GetFilterWords(string filterString)
        {
            if (string.IsNullOrEmpty(filterString))
            {
                return new List<string>();
            }
            IList<string> phrases = SplitOnPhrases(filterString);
            if (phrases.Count == 0)
            {
                return splitAndTrim(filterString);
            }

            // Segments alternate between outside and inside quotes, so phrases sit at even indices
            // when the string opens with a quote and at odd ones otherwise. An unclosed last quote
            // also counts: A "B C gives segments ["A ", "B C"] and words A and B C.
            bool filterStartsWithPhrase = filterString.StartsWith("\"", StringComparison.InvariantCultureIgnoreCase);
            bool filterEndsPhrase = (filterStartsWithPhrase && phrases.Count % 2 != 0) || (phrases.Count % 2 == 0 && !filterStartsWithPhrase);
            var words = new List<string>();
            for (int i = 0; i < phrases.Count; i++)
            {
                string text = phrases[i];
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                if ((i == 0 && filterStartsWithPhrase) || (i == phrases.Count-1 && filterEndsPhrase) || (i % 2 != 0 && !filterStartsWithPhrase) || (i != 0 && i % 2 == 0 && filterStartsWithPhrase))
                {
                    words.Add(text);
                    continue;
                }
                text = StringUtil.Trim(text);
                if (!string.IsNullOrEmpty(text))
                {
                    words.AddRange(splitAndTrim(text));
                }
            }
            return words;
        }

        /// <summary>
        /// Cuts at each double quote; an empty leading piece is dropped when the string starts with
        /// a quote, and no quote gives an empty list. For AB "C D" E the first quote at 3 adds "AB
        /// ", then the loop adds "C D" and " E".
        /// </summary>
        internal static IList<string> SplitOnPhrases(string filterString)
        {
            IList<string> resultList = new List<string>();
            int idx = filterString.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
            if (idx == -1)
            {
                return new List<string>();
            }
            // The first quote is the last character: AB" yields ["AB", ""] and a lone quote yields
            // one empty string.
            if (idx == filterString.Length - 1)
            {
                resultList.Add(filterString.Substring(0, filterString.Length - 1));
                if (filterString.Length != 1)
                {
                    resultList.Add(string.Empty);
                }
                return resultList;
            }
            if (idx != 0)
            {
                resultList.Add(filterString.Substring(0, idx));
            }
            while (true)
            {
                int startIndex = Math.Min(idx + 1, filterString.Length - 1);
                int endPhrase = filterString.IndexOf("\"", startIndex, StringComparison.InvariantCultureIgnoreCase);
                // An unclosed quote runs the phrase to the end of the string.
                if (endPhrase == -1)
                {
                    endPhrase = filterString.Length;
                }
                string item = filterString.Substring(idx + 1, endPhrase - idx - 1);
                resultList.Add(item);
                // Stops when the closing quote is the last character or none was found; otherwise
                // that quote opens the next segment.
                if (endPhrase >= filterString.Length - 1)
                {
                    break;
                }
                idx = endPhrase;
            }
            return resultList;
        }

        /// <summary>
        /// Splits on spaces, dropping empty entries, then trims each piece and drops any that end
        /// up empty.
        /// </summary>
        private static IList<string> splitAndTrim(string filterString)
        {
            var wordsList = new List<string>();
            foreach (string text in filterString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string word = StringUtil.Trim(text);
                if (!string.IsNullOrEmpty(word))
                {
                    wordsList.Add(word);
                }
            }
            return wordsList;
        }
    }
}
