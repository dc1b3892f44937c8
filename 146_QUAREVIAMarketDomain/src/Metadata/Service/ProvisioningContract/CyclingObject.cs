namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// One object of a cycling batch: its key and its type.
    /// </summary>
    public sealed class CyclingObject
    {
        private readonly int _key;
        private readonly ObjectType _objectType;

        /// <summary>
        /// Creates the object.
        /// </summary>
        public CyclingObject(int key, ObjectType objectType)
        {
            _key = key;
            _objectType = objectType;
        }

        /// <summary>Gets the key of the object.</summary>
        public int Key
        {
            get { return _key; }
        }

        /// <summary>Gets the type of the object.</summary>
        public ObjectType ObjectType
        {
            get { return _objectType; }
        }
    }
}
