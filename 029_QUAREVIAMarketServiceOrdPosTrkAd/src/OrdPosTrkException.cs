/*
 * Sealed, serializable exception for this adapter contract; its three constructors pass their
 * arguments to QUAREVIAException unchanged.
 */
using System;
using System.Runtime.Serialization;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    [Serializable]
    public sealed class OrdPosTrkException : QUAREVIAException
    {
        public OrdPosTrkException(string message) : base(message)
        {
        }

        public OrdPosTrkException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This SerializationInfo and StreamingContext constructor is the one deserialization calls
        /// for a [Serializable] exception.
        /// </summary>
        public OrdPosTrkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
