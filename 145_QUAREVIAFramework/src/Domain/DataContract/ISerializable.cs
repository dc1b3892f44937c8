namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// An object that writes itself to a new bit archive in the format of a given version and
    /// reads itself back from an archive of a given version.
    /// </summary>
    public interface ISerializable
    {
        /// <summary>
        /// Writes the object to a new archive.
        /// </summary>
        /// <param name="version">Version of the format to write.</param>
        /// <returns>The archive holding the object.</returns>
        IBitWriter Serialize(byte version);

        /// <summary>
        /// Reads the object from an archive.
        /// </summary>
        /// <param name="version">Version of the format the archive was written in.</param>
        /// <param name="reader">The archive.</param>
        void Deserialize(byte version, IBitReader reader);
    }
}
