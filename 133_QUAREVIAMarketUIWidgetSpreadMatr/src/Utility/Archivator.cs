using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
    /// <summary>
    /// Service static class to provide serialization/deserialization methods for <see cref="IArchivable"/> and <see cref="IArchiveNode"/> instances
    /// </summary>
    public static class Archivator
    {
        /// <summary>
        /// Serializes all of the archive node data to the archive
        /// </summary>
        public static void Archivate(IArchiveNode archiveNode, IBitWriter archive)
        {
            IArchiveNode responder;
            // Walks the chain from archiveNode through SubNode until null, so each node writes its
            // own part in chain order; a null node writes nothing.
            for (responder = archiveNode; responder != null; responder = responder.SubNode)
            {
                responder.SerializeToArchive(archive);
            }
        }

        /// <summary>
        /// Deserializes all of the archive node data from the archive
        /// </summary>
        public static void Dearchivate(IArchiveNode archiveNode, IBitReader archive)
        {
            IArchiveNode responder;
            // Must visit nodes in the same order as Archivate, since each node reads back exactly
            // what it wrote at the same position.
            for (responder = archiveNode; responder != null; responder = responder.SubNode)
            {
                responder.DeserializeFromArchive(archive);
            }
        }
    }
}
