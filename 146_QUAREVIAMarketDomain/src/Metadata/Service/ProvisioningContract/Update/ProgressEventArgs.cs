using System;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Update
{
    /// <summary>
    /// Progress of a download: bytes transferred of the total.
    /// </summary>
    [Serializable]
    public class ProgressEventArgs : EventArgs
    {
        private readonly int _total;
        private readonly int _transferred;

        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public ProgressEventArgs(int total, int transferred)
        {
            _total = total;
            _transferred = transferred;
        }

        /// <summary>
        /// Gets the part transferred in percent (0 to 100); 0 while the total is not known.
        /// </summary>
        public decimal Percentage
        {
            get { return _total <= 0 ? 0m : _transferred * 100m / _total; }
        }
    }
}
