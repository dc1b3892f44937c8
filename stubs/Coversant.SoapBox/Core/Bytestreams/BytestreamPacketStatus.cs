// Stand-in for Coversant.SoapBox.Core.Bytestreams.BytestreamPacketStatus (Coversant.SoapBox): how
// sending a packet over a bytestream ended.

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// The outcome of sending a packet over a bytestream.
    /// </summary>
    public enum BytestreamPacketStatus
    {
        Successful,
        Failed
    }
}
