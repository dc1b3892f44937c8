/*
 * Base COM contracts for a model and its parameters; the aggregation and spread interfaces extend
 * both and redeclare these members with new.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("64168994-24D1-46E4-A838-0F602001BFC8")]
	public interface IModel
	{
		Color SymbolColor { get; set; }
		IModelParameters GetParameters();
	}

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("2FEEEA07-C63D-42b2-84C4-8571CBA759DE")]
	public interface IModelParameters
	{
		string SymbolName { [return: MarshalAs(UnmanagedType.BStr)] get;}
		/// <summary>
		/// Marshalled as VARIANT_BOOL, where true is -1.
		/// </summary>
		bool IsQFormula { [return: MarshalAs(UnmanagedType.VariantBool)] get;}
		Color SymbolColor { get;}
	}
}
