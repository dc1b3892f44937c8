// Stand-in for Coversant.SoapBox.Core.Stream.ConflictStreamException (Coversant.SoapBox): the
// "conflict" stream error, sent when the same account and resource log in elsewhere.

using System;

namespace Coversant.SoapBox.Core.Stream
{
    /// <summary>
    /// The server closed the stream because another session took its place.
    /// </summary>
    [Serializable]
    public class ConflictStreamException : Exception
    {
        internal ConflictStreamException(string message)
            : base(message)
        {
        }
    }
}
