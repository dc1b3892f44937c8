// Stand-in for Coversant.SoapBox.Core.Bytestreams.BytestreamDataDirection (Coversant.SoapBox): what
// a progress report of a bytestream counts.

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// What a progress report counts.
    /// </summary>
    public enum BytestreamDataDirection
    {
        /// <summary>The share of the packet that has crossed to the receiving end.</summary>
        MessageReceived
    }
}
