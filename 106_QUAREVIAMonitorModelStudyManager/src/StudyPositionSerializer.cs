namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;

    /// <summary>
    /// Provides methods for serializing and deserializing
    /// <see cref="StudyPositionInTree"/> instances.
    /// </summary>
    internal sealed class StudyPositionSerializer : IArchiveSerializer<object>
    {
        /// <summary>
        /// Represents single instance of the <see cref="StudyPositionSerializer"/>.
        /// </summary>
        public static readonly StudyPositionSerializer Instance = new StudyPositionSerializer();

        /// <summary>
        /// The constructor is private, so the shared Instance is the only object of this type.
        /// </summary>
        private StudyPositionSerializer()
        {
        }

        /// <inheritdoc/>
        public void Serialize(IBitWriter archive, object objectToSerialize)
        {
            ((StudyPositionInTree)objectToSerialize).Serialize(archive);
        }

        /// <inheritdoc/>
        public object Deserialize(IBitReader archive)
        {
            // Reads the position back through the StudyPositionInTree archive constructor,
            // mirroring Serialize, which writes it as an EntityId; both must keep the same bit
            // layout.
            return new StudyPositionInTree(archive);
        }
    }
}
