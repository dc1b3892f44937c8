namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// An object that writes itself to a bit archive and reads itself back. By convention the
    /// first thing written is a version byte, so that older archives can still be read.
    /// </summary>
    public interface IArchiveSerializable
    {
        /// <summary>
        /// Writes the object to the archive.
        /// </summary>
        /// <param name="archive">Archive to write to.</param>
        void Serialize(IBitWriter archive);

        /// <summary>
        /// Reads the object from the archive.
        /// </summary>
        /// <param name="archive">Archive to read from.</param>
        void Deserialize(IBitReader archive);
    }
}
