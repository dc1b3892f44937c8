using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.Observers
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// Reads the last value of an observer it owns; disposing it releases the observer.
    /// </summary>
    /// <typeparam name="T">Type of the observed value.</typeparam>
    public sealed class ObserverReader<T> : IDisposable
    {
        private IObserver<T> _observer;

        /// <summary>
        /// Takes ownership of the observer.
        /// </summary>
        /// <param name="observer">Observer to read.</param>
        public ObserverReader(IObserver<T> observer)
        {
            _observer = observer.EnsureArgumentNotNull("observer");
        }

        /// <summary>
        /// Gets the last value of the observer.
        /// </summary>
        public T Value
        {
            get
            {
                QUAREVIAUtils.Verify(_observer != null, "[ObserverReader.Value] The reader is disposed.");
                return _observer.GetLast();
            }
        }

        /// <summary>
        /// Releases the observer. Repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_observer == null)
                return;
            _observer.Release();
            _observer = null;
        }
    }
}
