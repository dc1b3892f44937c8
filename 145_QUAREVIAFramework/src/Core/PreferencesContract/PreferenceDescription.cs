namespace QUAREVIA.Framework.Core.PreferencesContract
{
    using System;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Identity of a stored preference set: the consumer's name and version and the instance id
    /// (<see cref="Guid.Empty"/> for the consumer's shared set).
    /// </summary>
    public sealed class PreferenceDescription : IEquatable<PreferenceDescription>
    {
        /// <summary>
        /// Creates the description.
        /// </summary>
        public PreferenceDescription(uint version, string consumerName, Guid instanceId)
        {
            Version = version;
            ConsumerName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(consumerName, "consumerName");
            InstanceID = instanceId;
        }

        /// <summary>
        /// Version of the consumer's values.
        /// </summary>
        public uint Version { get; private set; }

        /// <summary>
        /// Name of the consumer.
        /// </summary>
        public string ConsumerName { get; private set; }

        /// <summary>
        /// Id of the instance.
        /// </summary>
        public Guid InstanceID { get; private set; }

        /// <summary>
        /// Descriptions are equal when name, version and instance id are.
        /// </summary>
        public bool Equals(PreferenceDescription other)
        {
            return other != null && Version == other.Version && ConsumerName == other.ConsumerName && InstanceID == other.InstanceID;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as PreferenceDescription);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, ConsumerName), Version), InstanceID);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("{0} v{1} {2}", ConsumerName, Version, InstanceID);
        }
    }
}
