using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// The execution pattern view COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("D1EC205A-F1AB-4FF5-AE6E-1804E8ABAA96")]
	public interface IExecutionPatternView
	{
		/// <summary>
		/// T/I command execution request.  It is used for OEM T/I to request execution pattern from 
		/// the model.  The model checks if it has a executable launch command. 
		/// If it has, it returns true and vice versa.
		/// Please note that it is OEM T/I  responsibility to check if 
		/// there is a formula attached to the symbols being traded.
		/// It should only request execution pattern when 1) there is no formula 
		/// attached to the symbol and 2) the user wants to copy 
		/// executions to the clipboard or 3) there is a trade launch command 
		/// to be executed.
		/// </summary> 
		bool CopyExecutionPatternEnabled { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }
	}

	/// <summary>
	/// Execution pattern view events COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("4512A51A-C8E3-42D6-B3A3-4AA37AA666FF")]
	public interface IExecutionPatternViewEvents
	{
		/// <summary>
		/// T/I execution pattern request.
		/// T/I calls it to request execution pattern that 
		/// the model can carry out.
		/// The model prepares the string and passes it out through the 
		/// <paramref name="executionPattern"/> parameter. Please note 
		/// that T/I sinks are responsible for reseting <paramref name="executionPattern"/> to null after handling.
		/// </summary> 
		void ExecutionPatternRequested(
			[MarshalAs(UnmanagedType.BStr)] out string executionPattern);
	}
}
