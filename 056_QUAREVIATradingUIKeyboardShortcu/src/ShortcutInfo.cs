using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    /// <summary>
    /// A COM-visible, sequential record of one command's keyboard shortcut: its name, key code,
    /// display text and read-only flag. The strings are marshalled as BSTR and the flag as
    /// VARIANT_BOOL.
    /// </summary>
    [StructLayout( LayoutKind.Sequential ), System.Runtime.InteropServices.ComVisible(true), Guid( "06A14943-4E00-4a4b-81FB-D1E09B15B7BB" )]
	public struct ShortcutInfo
	{
		[MarshalAs( UnmanagedType.BStr)]
		public string	CommandName_;
		[MarshalAs( UnmanagedType.U4)]
		public uint		Shortcut_;
        [MarshalAs(UnmanagedType.BStr)]
        public string   DisplayText;
        [MarshalAs(UnmanagedType.VariantBool)]
        public bool     ReadOnly;
        public ShortcutInfo(string commandName, Keys shortcut)
        {
            CommandName_ = commandName;
            // Casting through int keeps the Keys bit pattern, modifier flags included; Control
            // plus S, 0x20000 | 0x53, is stored as 0x20053.
            Shortcut_ = (uint)(int)shortcut;
            // Without a display text, it is set to empty rather than left null.
            DisplayText = string.Empty;
            ReadOnly = false;
        }
        public ShortcutInfo( string commandName, Keys shortcut, string displayText)
		{
			CommandName_ = commandName;
			Shortcut_ = (uint)(int)shortcut;
            DisplayText = displayText;
            ReadOnly = false;
        }
	}
}
