/*
 * The quoteboard's own exception type, derived from QUAREVIAException, with message-only and
 * message-plus-inner constructors.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.Trading.FxQuoteboard.Domain.Exception
{
    [Serializable]
    public sealed class FxQuoteboardException : QUAREVIAException
    {
        public FxQuoteboardException(string message) : base(message)
        {}

        public FxQuoteboardException(string message, System.Exception innerException) : base(message, innerException)
        { }
    }
}
