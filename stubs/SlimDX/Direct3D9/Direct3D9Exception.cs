// Stand-in for SlimDX's Direct3D9Exception (SlimDX.Direct3D9): the exception every Direct3D 9 failure
// raises, with its result code.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A failed Direct3D 9 call.
    /// </summary>
    [Serializable]
    public class Direct3D9Exception : Exception
    {
        /// <summary>
        /// Creates an exception for a failure with the given message.
        /// </summary>
        public Direct3D9Exception(string message)
            : this(ResultCode.Failure, message)
        {
        }

        /// <summary>
        /// Creates an exception with the given result code.
        /// </summary>
        internal Direct3D9Exception(ResultCode resultCode, string message)
            : base(message)
        {
            ResultCode = resultCode;
        }

        /// <summary>
        /// The result code of the failed call.
        /// </summary>
        public ResultCode ResultCode { get; private set; }
    }
}
