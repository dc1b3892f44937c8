/*
 * Keeps a two-way mapping between subscription ids and their data, plus one callback per id, so an
 * entry can be found from either side. Add checks that neither the id nor the data is already
 * present, which keeps the three dictionaries in step. RemoveById deletes the matching entry from
 * all three. Most members take a single lock around their dictionary access.
 */
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    public sealed class SubscriptionsCollection<TId, TData, TCallback>
    {
        private readonly object _collectionLock = new object();
        private readonly IDictionary<TId, TData> _idToData = new Dictionary<TId, TData>();
        private readonly IDictionary<TId, TCallback> _idToCallback = new Dictionary<TId, TCallback>();
        private readonly IDictionary<TData, TId> _dataToId = new Dictionary<TData, TId>();

        public void Add(TId id, TData data, TCallback callback)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(id, "id");
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
            QUAREVIAUtils.VerifyArgumentNotNull(callback, "callback");

            lock (_collectionLock)
            {
                // Rejecting either duplicate keeps the id-to-data and data-to-id maps one-to-one.
                // Without this check, a duplicate data key would make the third Add throw after
                // the first two dictionaries had already changed.
                QUAREVIAUtils.VerifyArgument(!_idToData.ContainsKey(id) && !_dataToId.ContainsKey(data),
                    "Provided Id or data is already in collection.");
                _idToData.Add(id, data);
                _idToCallback.Add(id, callback);
                _dataToId.Add(data, id);
            }
        }

        public TData GetDataById(TId id)
        {
            lock (_collectionLock)
            {
                TData result;
                // An unknown id fails this verification, and result then holds the default value
                // of TData.
                QUAREVIAUtils.Verify(_idToData.TryGetValue(id, out result),
                    "The requested Id {0} is not in collection.", id);
                return result;
            }
        }

        public TId GetIdByData(TData data)
        {
            lock (_collectionLock)
            {
                TId result;
                QUAREVIAUtils.Verify(_dataToId.TryGetValue(data, out result), "The requested data is not in collection.");
                return result;
            }
        }

        public TCallback GetCallbackById(TId id)
        {
            lock (_collectionLock)
            {
                TCallback result;
                QUAREVIAUtils.Verify(_idToCallback.TryGetValue(id, out result),
                    "The requested Id {0} is not in collection.", id);
                return result;
            }
        }

        public void RemoveById(TId id)
        {
            lock (_collectionLock)
            {
                // Looks up the data first, because it is the key in the reverse map. Taking the
                // lock again on the same thread is allowed by C# locks, and an unknown id fails
                // the lookup's verification.
                TData data = GetDataById(id);
                _idToData.Remove(id);
                _idToCallback.Remove(id);
                _dataToId.Remove(data);
            }
        }

        public void Clear()
        {
            lock (_collectionLock)
            {
                _idToData.Clear();
                _idToCallback.Clear();
                _dataToId.Clear();
            }
        }

        public IEnumerable<TId> GetAllIds()
        {
            // Returns the dictionary's own key collection, which reflects later adds and removes.
            return _idToData.Keys;
        }

        public bool ContainsData(TData data)
        {
            lock (_collectionLock)
            {
                return _dataToId.ContainsKey(data);
            }
        }
    }
}
