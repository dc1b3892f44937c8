namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System;

    using QUAREVIA.Framework.Core.TransportContract;
    using QUAREVIA.Framework.Domain.DataContract.Communication;

    /// <summary>
    /// Sends to and receives from the configured multicast groups.
    /// </summary>
    public interface IMulticaster
    {
        /// <summary>Raised when a serialized message arrives.</summary>
        event EventHandler<MessageArrivedEventArgs> OnMessageArrived;

        /// <summary>Raised when a message object arrives.</summary>
        event EventHandler<ObjectArrivedEventArgs> OnObjectArrived;

        /// <summary>Raised when receiving failed.</summary>
        event EventHandler<MulticasterUnsuccessfulReceiveEventArgs> MulticasterUnsuccessfulReceive;

        /// <summary>Raised when the multicaster switched to another network interface.</summary>
        event EventHandler<MulticasterAutoSwitchedEventArgs> MulticasterAutoSwitched;

        /// <summary>Ids of the groups configured for receiving.</summary>
        int[] Receivers { get; }

        /// <summary>Whether a group is configured for receiving.</summary>
        bool IsGroupConfiguredAsReceiver(int groupId);

        /// <summary>Whether a group is configured for sending.</summary>
        bool IsGroupConfiguredAsSender(int groupId);

        /// <summary>Starts receiving a group.</summary>
        void SubscribeToGroup(int group);

        /// <summary>Stops receiving a group.</summary>
        void UnsubscribeFromGroup(int group);

        /// <summary>Sends a message to a group.</summary>
        void SendMessage(byte[] message, int group);

        /// <summary>Sends a message to a group as it is.</summary>
        void SendRawMessage(byte[] message, int group);

        /// <summary>Sends a message to a group within the throttling limits.</summary>
        void SendMessageWithThrottling(byte[] message, int group);

        /// <summary>Adds a handler of sent data.</summary>
        void RegisterDataSentHandler(DataSentEventHandler handler);

        /// <summary>Removes a handler of sent data.</summary>
        void UnregisterDataSentHandler(DataSentEventHandler handler);
    }
}
