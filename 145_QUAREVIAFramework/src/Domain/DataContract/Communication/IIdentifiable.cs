namespace QUAREVIA.Framework.Domain.DataContract.Communication
{
    /// <summary>
    /// An object with a key that routes events to it. The key must implement Equals and
    /// GetHashCode.
    /// </summary>
    public interface IIdentifiable
    {
        /// <summary>
        /// Gets the key of the object.
        /// </summary>
        object GetKey();
    }
}
