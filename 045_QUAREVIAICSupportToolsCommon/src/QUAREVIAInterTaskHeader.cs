using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Describes data structure to communicate with ZALLABEX via send messages.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct QUAREVIAInterTaskHeader
    {
        /// <summary>
        /// Header length.
        /// </summary>
        public Int16 headerLen;

        /// <summary>
        /// Data length.
        /// </summary>
        public Int16 dataLen;

        /// <summary>
        /// WM identifier.
        /// </summary>
        public Int32 wm;

        /// <summary>
        /// Command subtype.
        /// </summary>
        public Int32 subtype;

        /// <summary>
        /// LParam.
        /// </summary>
        public Int32 lparam;
    }
}
