using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Allows objects to save and restore specific properties within the scope of persistent data
	/// when the complete name or identity of the persistent data is not known.
	/// </summary>
	[ComImport]
	[Guid("55272A00-42CB-11CE-8135-00AA004BB851")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(false)]
	[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Read")]
	public interface IPropertyBag
	{
		/// <summary>
		/// Reads a property value from this bag.
		/// </summary>
		[PreserveSig]
		int Read(
			[In, MarshalAs(UnmanagedType.LPWStr)]string pszPropName,
			[MarshalAs(UnmanagedType.Struct), Out]out object pVar,
			[In]IErrorLog pErrorLog);

		/// <summary>
		/// Writes a property value into this bag.
		/// </summary>
		[PreserveSig]
		int Write(
			[In, MarshalAs(UnmanagedType.LPWStr)]string pszPropName,
			[MarshalAs(UnmanagedType.Struct), In]ref object pVar);
	}
}
