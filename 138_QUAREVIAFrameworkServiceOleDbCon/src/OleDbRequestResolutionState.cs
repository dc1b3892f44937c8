namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    /// <summary>
    /// Common enumeration for different types of responses to the OleDb interface calls.
    /// </summary>
    public enum OleDbRequestResolutionState
    {
        /// <summary>
        /// Specifies, that requested operation is finished successfully, is truncated or exceeded.
        /// See <see cref="OleDbProviderEnums.OleDbHResult"/>
        /// </summary>
        Success,
        /// <summary>
        /// Specifies, that requested operation was cancelled.
        /// </summary>
        Cancelled,
        /// <summary>
        /// Specifies, that operation failed because of the insufficient OS memory.
        /// </summary>
        OutOfMemory,
        /// <summary>
        /// Specifies, that requested operation has failed.
        /// </summary>
        Fail
    }
}
