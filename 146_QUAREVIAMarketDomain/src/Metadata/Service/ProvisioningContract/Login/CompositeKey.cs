using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.Service.ProvisioningContract.Login
{
    /// <summary>
    /// A (storage level, entity key) pair that login sessions are filed under. Compared by value,
    /// so a new instance finds the entry stored under an equal one.
    /// </summary>
    public sealed class CompositeKey
    {
        private readonly int _type;
        private readonly int _entityKey;

        /// <summary>
        /// Creates the key.
        /// </summary>
        public CompositeKey(int type, int entityKey)
        {
            _type = type;
            _entityKey = entityKey;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            CompositeKey other = obj as CompositeKey;
            return other != null && other._type == _type && other._entityKey == _entityKey;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _type), _entityKey);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0}:{1}", _type, _entityKey);
        }
    }
}
