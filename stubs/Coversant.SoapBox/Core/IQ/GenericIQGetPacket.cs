// Stand-in for Coversant.SoapBox.Core.IQ.GenericIQGetPacket (Coversant.SoapBox): a received iq
// "get" whose payload no registered packet type claims.

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// Any iq "get"; packet types registered under it take priority.
    /// </summary>
    public sealed class GenericIQGetPacket : IQGetPacket
    {
        internal GenericIQGetPacket()
            : base(null, (string)null, null)
        {
        }
    }
}
