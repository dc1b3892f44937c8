// Stand-in for Coversant.SoapBox.Base.TimeoutException (Coversant.SoapBox): thrown when a login
// or a request gets no answer from the XMPP server in time.

using System;

namespace Coversant.SoapBox.Base
{
    /// <summary>
    /// The XMPP server did not answer in time.
    /// </summary>
    [Serializable]
    public class TimeoutException : Exception
    {
        internal TimeoutException(string message)
            : base(message)
        {
        }
    }
}
