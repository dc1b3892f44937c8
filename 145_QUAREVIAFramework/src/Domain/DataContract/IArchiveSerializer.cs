namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Writes objects of a type to a bit archive and reads them back.
    /// </summary>
    /// <typeparam name="T">Type of the objects.</typeparam>
    public interface IArchiveSerializer<T>
    {
        /// <summary>
        /// Writes the object to the archive.
        /// </summary>
        /// <param name="archive">Archive to write to.</param>
        /// <param name="objectToSerialize">Object to write.</param>
        void Serialize(IBitWriter archive, T objectToSerialize);

        /// <summary>
        /// Reads an object from the archive.
        /// </summary>
        /// <param name="archive">Archive to read from.</param>
        T Deserialize(IBitReader archive);
    }
}
