using System.Collections.Generic;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    /// <summary>
    /// Keeps the ordered lists of band keys that the band group managers hold, and finds or creates
    /// the band of a key. A band carries its key in its Tag.
    /// </summary>
    internal static class BandCollectionUtil
    {
        /// <summary>
        /// Adds the key when the list does not hold it yet: right after insertAfterKey when the list
        /// holds that key, else at the end.
        /// </summary>
        public static void AddIfNotExist(List<string> keys, string key, string insertAfterKey)
        {
            if (keys.Contains(key))
            {
                return;
            }
            var afterIndex = string.IsNullOrEmpty(insertAfterKey) ? -1 : keys.IndexOf(insertAfterKey);
            if (afterIndex >= 0)
            {
                keys.Insert(afterIndex + 1, key);
            }
            else
            {
                keys.Add(key);
            }
        }

        /// <summary>
        /// Returns the top-level band tagged with the key; a new band with that tag is added when
        /// there is none.
        /// </summary>
        public static GridBand GetOrCreateParentBand(GridBandCollection bands, string key)
        {
            return LayoutUtility.FindBandByTag(bands, key) ?? createBand(bands, key);
        }

        /// <summary>
        /// Returns the child band of the parent tagged with the key; a new child band with that tag
        /// is added when there is none.
        /// </summary>
        public static GridBand GetOrCreateChildBand(GridBand parentBand, string key)
        {
            return LayoutUtility.FindBandByTag(parentBand.Children, key) ?? createBand(parentBand.Children, key);
        }

        /// <summary>
        /// Makes the order hold exactly the keys found now: keys no longer found are dropped, the
        /// others keep their places, and keys found for the first time go to the end.
        /// </summary>
        public static void MergeCollection(List<string> keysOrder, List<string> foundKeys)
        {
            var found = new HashSet<string>(foundKeys);
            keysOrder.RemoveAll(key => !found.Contains(key));
            foreach (var key in foundKeys)
            {
                AddIfNotExist(keysOrder, key, string.Empty);
            }
        }

        /// <summary>
        /// Moves the key to the index; an index past the end puts it last. A key the list does not
        /// hold is left out.
        /// </summary>
        public static void UpdateCollection(List<string> keys, string key, int index)
        {
            if (!keys.Remove(key))
            {
                return;
            }
            keys.Insert(index < 0 ? 0 : (index > keys.Count ? keys.Count : index), key);
        }

        private static GridBand createBand(GridBandCollection bands, string key)
        {
            var band = bands.Add();
            band.Tag = key;
            return band;
        }
    }
}
