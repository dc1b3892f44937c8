/*
 * Immutable pairing of a delivery method with the path of the archive to deliver.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The DeliveryInfo class stores the delivery method and the archive file path.
    internal sealed class DeliveryInfo
    {
        private readonly DeliveryMethod _method;
        private readonly string _archiveFilePath;

        public DeliveryInfo(
            DeliveryMethod deliveryMethod,
            string archiveFilePath)
        {
            _method = deliveryMethod;
            // The method is stored as given; the archive path must be non-null and non-empty.
            _archiveFilePath = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(
                archiveFilePath,
                nameof(archiveFilePath));
        }

        public DeliveryMethod Method => _method;

        public string ArchiveFilePath => _archiveFilePath;
    }
}
