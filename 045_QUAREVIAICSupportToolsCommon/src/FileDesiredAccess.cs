using System;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Access to the file/device. This parameter can be 1(ONE) - read,
    /// write or both.
    /// </summary>
    [Flags]
    public enum FileDesiredAccess : uint
    {
        /// <summary>
        /// Read.
        /// </summary>
        GenericRead = 0x80000000,

        /// <summary>
        /// Write.
        /// </summary>
        GenericWrite = 0x40000000,

        /// <summary>
        /// Execute.
        /// </summary>
        GenericExecute = 0x20000000,

        /// <summary>
        /// All.
        /// </summary>
        GenericAll = 0x10000000
    }
}
