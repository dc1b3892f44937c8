namespace QUAREVIA.Framework.Domain.DataContract.Communication
{
    /// <summary>
    /// Format of the payload of a transported message.
    /// </summary>
    public enum PayloadDataType
    {
        /// <summary>
        /// No format given: the bytes are passed as they are.
        /// </summary>
        None = 0,

        /// <summary>
        /// The base format: packed binary messages.
        /// </summary>
        Base = 1,
    }
}
