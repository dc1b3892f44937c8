using System;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Arguments of an event telling that a value has changed, with the old and the new value.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    public class DataChangedEventArgs<T> : EventArgs
    {
        private readonly T _oldValue;
        private readonly T _newValue;

        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public DataChangedEventArgs(T oldValue, T newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// Gets the value before the change.
        /// </summary>
        public T OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// Gets the value after the change.
        /// </summary>
        public T NewValue
        {
            get { return _newValue; }
        }
    }
}
