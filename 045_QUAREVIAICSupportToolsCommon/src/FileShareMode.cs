using System;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Mode to share the file/device.
    /// </summary>
    [Flags]
    public enum FileShareMode : uint
    {
        /// <summary>
        /// Zero.
        /// </summary>
        Zero = 0x00000000,

        /// <summary>
        /// File share delete.
        /// </summary>
        FileShareDelete = 0x00000004,

        /// <summary>
        /// File share read.
        /// </summary>
        FileShareRead = 0x00000001,

        /// <summary>
        /// File share write.
        /// </summary>
        FileShareWrite = 0x00000002
    }
}
