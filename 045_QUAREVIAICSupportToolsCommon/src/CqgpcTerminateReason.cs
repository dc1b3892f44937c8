// ReSharper disable UnusedMember.Global

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Describes termination event source.
    /// </summary>
    /// <remarks>
    /// Keeps value match with 'state.h'.
    /// </remarks>
    public enum CqgpcTerminateReason
    {
        /// <summary>
        /// An operation is being suspended because of absence of permission to access or view information generated.
        /// </summary>
        CQGPC_TERMINATE_REASON_SUSPENDING_OPERATION = 6
    }
}
