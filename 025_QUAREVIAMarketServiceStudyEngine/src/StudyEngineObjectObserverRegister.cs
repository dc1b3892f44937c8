using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// Represents object observer register allowing to store map from object to observer, and implements IStudyEngineObjectObserverRegister interface.
    /// </summary>
    internal sealed class StudyEngineObjectObserverRegister<T> : IStudyEngineObjectObserverRegister<T>
    {
        private readonly Dictionary<T, IStudyEngineObjectObserver> _observersMap = new Dictionary<T, IStudyEngineObjectObserver>();

        #region IStudyEngineObjectObserverRegister related implementation
        /// <summary>
        /// Gets observer for specified study engine object.
        /// </summary>
        /// <param name="key">Study engine object.</param>
        public IStudyEngineObjectObserver GetStudyEngineObjectObserver(T key)
        {
            return _observersMap[key];
        }
        #endregion

        /// <summary>
        /// Event to indicate that state of one of registered objects changed.
        /// </summary>
        public event EventHandler<DataEventArgs<T>> ObjectStateChanged;

        /// <summary>
        /// Registers observer and saves it in the map.
        /// </summary>
        /// <param name="key">Study engine object.</param>
        /// <param name="observer">Observer to be registered.</param>
        public void RegisterObserver(T key, IStudyEngineObjectObserver observer)
        {
            // Dictionary.Add throws on a duplicate key, so one object cannot be registered twice
            // without first being unregistered.
            _observersMap.Add(key, observer);
            observer.ObjectStateChanged += onObjectStateChanged;
        }

        /// <summary>
        /// Unregisters specified observer.
        /// </summary>
        /// <param name="key">Study engine object.</param>
        public void UnregisterObserver(T key)
        {
            IStudyEngineObjectObserver existingObserver;
            if (_observersMap.TryGetValue(key, out existingObserver))
            {
                // Unregistering an unknown key does nothing.
                existingObserver.ObjectStateChanged -= onObjectStateChanged;
                _observersMap.Remove(key);
            }
        }

        private void onObjectStateChanged(object sender, EventArgs e)
        {
            // The key is found by a reverse linear scan over the map, so the cost grows with the
            // number of registered observers.
            T key = getKeyByValue((IStudyEngineObjectObserver) sender);
            ObjectStateChanged.InvokeEventHandler(this, new DataEventArgs<T>(key));
        }

        private T getKeyByValue(IStudyEngineObjectObserver observer)
        {
            foreach (var pair in _observersMap)
            {
                if (pair.Value == observer)
                {
                    return pair.Key;
                }
            }

            // An event from an observer that is not in the map fails verification; default(T) is
            // returned only if Verify does not throw.
            QUAREVIAUtils.Verify(false, "Observer wasn't found in observers map.");
            return default(T);
        }
    }
}
