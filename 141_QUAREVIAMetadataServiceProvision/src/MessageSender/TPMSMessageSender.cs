/*
 * Delivers a force message to every TPMS subtype the message allows. SendForceMessageToTpms first
 * records a DQ event in the database and stores its key on the message, registers the message type
 * for serialization if needed, then sends to each subtype of each target system type through the
 * message processor. It counts the sends that reported no error and throws when none succeeded.
 */
using System;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.DataAccessContract;
using QUAREVIA.Metadata.Domain.Provisioning.Messages;
using QUAREVIA.Metadata.Service.ProvisioningContract.MessageSender;
using QUAREVIA.Metadata.System.Provisioning.DB;

namespace QUAREVIA.Metadata.Service.Provisioning.MessageSender
{
    public class TPMSMessageSender : ITPMSMessageSender
    {
        //for unicasting
        private readonly IUnicaster _unicaster;
        private readonly IDataAccess _dataAccess;
        private readonly IMessageProcessor _messageProcessor;

        public TPMSMessageSender(IUnicaster unicaster, IDataAccess dataAccess, IMessageProcessor messageProcessor)
        {
            _unicaster = unicaster;
            _dataAccess = dataAccess;
            _messageProcessor = messageProcessor;
        }

        /// <summary>
        /// Holds the outcome of one send: the error callback stores its exception, and Result is
        /// true only while no exception has been stored.
        /// </summary>
        private class SendResult
        {
            public readonly string SystemSubType;
            public Exception Ex;

            public SendResult(string systemsubtype)
            {
                SystemSubType = systemsubtype;
            }

            public void SendErrorHandler(object message, Exception ex)
            {
                Ex = ex;
            }

            public bool Result
            {
                get
                {
                    return Ex == null;
                }
            }
        }

        /// <summary>
        /// Success is judged by whether the error callback had run by the time SendMessage
        /// returned. A null or empty AllowableSubtypes allows every subtype. If no send succeeds,
        /// including when there is nothing to send to, UnableToSendMessageException is thrown; one
        /// success among several failures is enough to return normally.
        /// </summary>
        public void SendForceMessageToTpms(TpmsMessageBase message)
        {
            logDQEvent(message);

            Log.Info("Sending force message {0}..", message);

            // Registration happens once per message type; later calls find it already registered.
            if (!SerializationFactory.IsRegistered(message.MessageType))
                SerializationFactory.RegisterMessage(message.MessageType, message.GetType());

            int succeededCount = 0;
            foreach (SystemTypeCode sys in message.TargetSystemTypes)
            {
                foreach (string sysSubType in _unicaster.GetSystemSubtypes(sys))
                {
                    if (message.AllowableSubtypes == null || message.AllowableSubtypes.Count == 0 || message.AllowableSubtypes.Contains(sysSubType))
                    {
                        SendResult r = new SendResult(sysSubType);

                        _messageProcessor.SendMessage(message, false, sys, sysSubType, false, new SendErrorHandler(r.SendErrorHandler), null);

                        if (r.Result)
                        {
                            succeededCount++;
                        }
                        else
                        {
                            Log.Error(r.Ex, "Could not send force message to {0}", r.SystemSubType);
                        }
                    }
                }
            }

            // if the message didn't reach any of the logged-in TPMS instances, then raising an exception
            if (succeededCount == 0)
            {
                throw new UnableToSendMessageException(message.ToString());
            }


            Log.Info("Force message is sent {0}", message);
        }

        /// <summary>
        /// Runs before any send so that DQEventHistoryKey is already set on the message that goes
        /// out.
        /// </summary>
        private void logDQEvent(TpmsMessageBase message)
        {
            DBProcessing dbp = new DBProcessing(_dataAccess);
            message.DQEventHistoryKey = dbp.LogDQEvent(message.UserName, message.ActionNote);
        }
    }
}
