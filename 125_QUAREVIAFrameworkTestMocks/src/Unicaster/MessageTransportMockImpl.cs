/*
 * Loopback transport for tests. Instead of sending anything, each method raises the matching
 * arrival event on this same instance, so subscribers receive what was sent synchronously.
 * Serialized bytes come back through OnMessageArrived with their payload type and source id, and
 * objects through OnObjectArrived.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.TransportContract;
using QUAREVIA.Framework.Domain.DataContract.Communication;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Test.Mocks.Unicaster
{
    [ExcludeFromCodeCoverage]
    public class MessageTransportMockImpl : IMessageTransport
    {
        public event EventHandler<MessageArrivedEventArgs> OnMessageArrived;

        public event EventHandler<ObjectArrivedEventArgs> OnObjectArrived;

        public void SendSerialized(byte[] message, PayloadDataType payloadDataType, int sourceId)
        {
            EventsHelper.InvokeEventHandler(OnMessageArrived, this, new MessageArrivedEventArgs(message, payloadDataType, sourceId));
        }

        public void SendDeserialized(object message)
        {
            EventsHelper.InvokeEventHandler(OnObjectArrived, this, new ObjectArrivedEventArgs(message));
        }
    }
}
