/*
 * Keeps one shared, indexed set of labels for many observers. Each distinct label gets an index
 * counted from 0 and a set of the observers that use it, and each observer keeps an array with the
 * index of each of its labels, in the order it asked for them. Add gives new labels the next free
 * index. Remove deletes labels that no observer uses any more and shifts the higher indices down,
 * so indices stay dense and match positions in Labels. Whenever a label is added or deleted, the
 * cookie gets a new Guid, so a caller can detect the change without comparing lists.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    /// <summary>
    ///   Maps observers to the collections of indices of the labels observers subscribed to
    ///   In addition provides support for mutual conversion between indices and labels.
    /// </summary>
    internal sealed class ObserverMapper
    {
        /// <summary>
        /// Per observer, the index of each of its labels in the order passed to Add; a label listed
        /// twice appears twice here.
        /// </summary>
        private readonly Dictionary<IUpdatableObserver, int[]> _observerToIndicesMap;
        /// <summary>
        /// Position k holds the observers that use the label at index k; this list is kept the same
        /// length as _indexToLabelMap.
        /// </summary>
        private readonly List<HashSet<IUpdatableObserver>> _indexToObserverMap;
        /// <summary>
        /// Reverse lookup of _indexToLabelMap; LabelSubscriptionData equality decides whether two
        /// requests share one index.
        /// </summary>
        private readonly Dictionary<LabelSubscriptionData, int> _labelToIndexMap;
        private readonly List<LabelSubscriptionData> _indexToLabelMap;
        private Guid _labelCollectionCookie; // updated when label collection is changed

        public ObserverMapper()
        {
            _labelToIndexMap = new Dictionary<LabelSubscriptionData, int>();
            _indexToLabelMap = new List<LabelSubscriptionData>();
            _observerToIndicesMap = new Dictionary<IUpdatableObserver, int[]>();
            _indexToObserverMap = new List<HashSet<IUpdatableObserver>>();
            _labelCollectionCookie = Guid.Empty;
        }

        /// <summary>
        /// A copy, so each label's position in the result equals its index in the observers' arrays
        /// at the time of the call.
        /// </summary>
        public IList<LabelSubscriptionData> Labels => new List<LabelSubscriptionData>(_indexToLabelMap);

        /// <summary>
        /// Each observer is added once; a second Add for the same observer throws from
        /// Dictionary.Add. Example: with A at 0, adding [B, A] gives B index 1, stores [1, 0] and
        /// renews the cookie because B is new.
        /// </summary>
        public void Add(IUpdatableObserver observer, IList<LabelSubscriptionData> labels)
        {
            bool isLabelCollectionChanged = false;
            int i = 0;
            var indices = new int[labels.Count];
            foreach (var label in labels)
            {
                int currentIndex;
                if (!_labelToIndexMap.TryGetValue(label, out currentIndex))
                {
                    // Indices are dense from 0, so the current count is the next free index.
                    currentIndex = _labelToIndexMap.Keys.Count;
                    _labelToIndexMap.Add(label, currentIndex);
                    _indexToLabelMap.Add(label);
                    _indexToObserverMap.Add(new HashSet<IUpdatableObserver>());
                    isLabelCollectionChanged = true;
                }
                _indexToObserverMap[currentIndex].Add(observer);
                indices[i] = currentIndex;
                i++;
            }
            _observerToIndicesMap.Add(observer, indices);
            if (isLabelCollectionChanged)
                _labelCollectionCookie = Guid.NewGuid();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an observer that was never added. Walks the old indices
        /// once, drops the observer from each of its labels, deletes labels left empty, and records
        /// in offsetArray how far each old index moves.
        /// </summary>
        public void Remove(IUpdatableObserver observer)
        {
            var observerToRemoveIndices = _observerToIndicesMap[observer];
            // Sorting lets the walk meet this observer's indices in ascending order, in step with
            // j.
            Array.Sort(observerToRemoveIndices);
            _observerToIndicesMap.Remove(observer);
            var offsetArray = new int[_indexToObserverMap.Count];
            var offset = 0;
            int o = 0;
            int j = 0;
            bool isLabelCollectionChanged = false;
            int count = _indexToObserverMap.Count;
            while (j < count)
            {
                offsetArray[j] = offset;
                // j is the old index; after earlier deletions in this walk, the same label now
                // sits at j + offset.
                int i = j + offset;
                if (o < observerToRemoveIndices.Length && j >= observerToRemoveIndices[o])
                {
                    _indexToObserverMap[i].Remove(observer);
                    if (_indexToObserverMap[i].Count == 0)
                    {
                        removeLabel(i);
                        offset--;
                        isLabelCollectionChanged = true;
                    }
                    // The deleted label's entry also gets the new offset; no remaining observer
                    // refers to it because its set was empty.
                    offsetArray[j] = offset;
                    o++;
                    j++;
                    continue;
                }
                j++;
            }
            // Example: with A, B, C at 0, 1, 2 and the removed observer as B's only user, B is
            // deleted at j = 1 and offset becomes -1, so offsetArray[2] = -1 and C moves to index
            // 1.
            updateIndices(offsetArray);
            if (isLabelCollectionChanged)
                _labelCollectionCookie = Guid.NewGuid();
        }

        /// <summary>
        /// Runs lazily, so the dictionary is read while the caller iterates; changing the mapper
        /// during that iteration makes Dictionary enumeration throw.
        /// </summary>
        public IEnumerable<KeyValuePair<IUpdatableObserver, int[]>> GetObserverToIndicesMap()
        {
            foreach (var entry in _observerToIndicesMap)
            {
                var copy = new int[entry.Value.Length]; // read/write could be performed in parallel threads so no links to arrays are returned
                Array.Copy(entry.Value, copy, entry.Value.Length);
                yield return new KeyValuePair<IUpdatableObserver, int[]>(entry.Key, copy);
            }
        }

        public bool IsEmpty => _observerToIndicesMap.Count == 0 && _indexToObserverMap.Count == 0 &&
                               _labelToIndexMap.Keys.Count == 0;

        public int ObserversCount => _observerToIndicesMap.Count;

        public Guid LabelCollectionCookie => _labelCollectionCookie;

        /// <summary>
        /// Applies the shifts from Remove to every remaining index array and to the label lookup;
        /// both are looked up by old index, so this runs once, after all deletions.
        /// </summary>
        private void updateIndices(int[] offsetArray)
        {
            foreach (int[] indices in _observerToIndicesMap.Values)
            {
                for (int i = 0; i < indices.Length; i++)
                    indices[i] += offsetArray[indices[i]];
            }

            // _indexToLabelMap already holds only the surviving labels, while _labelToIndexMap
            // still holds their old indices.
            foreach (var data in _indexToLabelMap)
            {
                int dataIndex = _labelToIndexMap[data];
                _labelToIndexMap[data] = dataIndex + offsetArray[dataIndex];
            }
        }

        private void removeLabel(int index)
        {
            _indexToObserverMap.RemoveAt(index);
            var data = _indexToLabelMap[index];
            _indexToLabelMap.RemoveAt(index);
            _labelToIndexMap.Remove(data);
        }
    }
}
