// Stand-in for Coversant.SoapBox.Core.Bytestreams.PercentCompleteDataEventArgs (Coversant.SoapBox):
// the progress of a packet on a bytestream.

using System;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// Data of DirectConnectBytestreamManager.Data.
    /// </summary>
    public class PercentCompleteDataEventArgs : EventArgs
    {
        internal PercentCompleteDataEventArgs(DirectConnectBytestream stream, BytestreamDataDirection direction, int percentComplete)
        {
            Stream = stream;
            Direction = direction;
            PercentComplete = percentComplete;
        }

        public DirectConnectBytestream Stream { get; private set; }

        public BytestreamDataDirection Direction { get; private set; }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public int PercentComplete { get; private set; }
    }
}
