using System;

namespace QUAREVIA.Framework.Domain.DataContract.Communication
{
    /// <summary>
    /// Arguments of an event telling that data has been sent to a group.
    /// </summary>
    public class DataSentEventArgs : EventArgs
    {
        private readonly int _group;
        private readonly int _messageCount;
        private readonly byte[] _data;

        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="group">Group the data was sent to.</param>
        /// <param name="messageCount">Number of messages sent.</param>
        /// <param name="data">The data sent.</param>
        public DataSentEventArgs(int group, int messageCount, byte[] data)
        {
            _group = group;
            _messageCount = messageCount;
            _data = data;
        }

        /// <summary>
        /// Gets the group the data was sent to.
        /// </summary>
        public int Group
        {
            get { return _group; }
        }

        /// <summary>
        /// Gets the number of messages sent.
        /// </summary>
        public int MessageCount
        {
            get { return _messageCount; }
        }

        /// <summary>
        /// Gets the data sent.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }
    }
}
