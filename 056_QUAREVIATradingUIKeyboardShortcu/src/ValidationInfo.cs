using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    /// <summary>
    /// A COM-visible, sequential pairing of a command name with a validation error message, both
    /// marshalled as BSTR strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), System.Runtime.InteropServices.ComVisible(true), Guid("AA9DF806-A2B2-4841-9BF8-E3CBDCD3338F")]
    public struct ValidationInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string CommandName_;
        [MarshalAs(UnmanagedType.BStr)]
        public string ErrorText;

        public ValidationInfo(string commandName, string errorText)
        {
            CommandName_ = commandName;
            ErrorText = errorText;
        }
    }
}
