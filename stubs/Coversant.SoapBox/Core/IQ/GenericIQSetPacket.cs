// Stand-in for Coversant.SoapBox.Core.IQ.GenericIQSetPacket (Coversant.SoapBox): a received iq
// "set" whose payload no registered packet type claims.

namespace Coversant.SoapBox.Core.IQ
{
    /// <summary>
    /// Any iq "set"; packet types registered under it take priority.
    /// </summary>
    public sealed class GenericIQSetPacket : IQSetPacket
    {
        internal GenericIQSetPacket()
            : base(null, null)
        {
        }
    }
}
