using System;

namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Event arguments that carry one piece of data.
    /// </summary>
    /// <typeparam name="T">Type of the data.</typeparam>
    public class DataEventArgs<T> : EventArgs
    {
        private readonly T _data;

        /// <summary>
        /// Creates the arguments for the given data.
        /// </summary>
        /// <param name="data">Data passed with the event.</param>
        public DataEventArgs(T data)
        {
            _data = data;
        }

        /// <summary>
        /// Gets the data passed with the event.
        /// </summary>
        public T Data
        {
            get { return _data; }
        }
    }
}
