using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
	/// <summary>
	/// Spread model enablements COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("5616163E-500E-4EFB-94CA-C437D2F9ABF5")]
	public interface ISpreadModelEnablements : IModelEnablements
	{
		/// <summary>
		/// Specifies whether fill/kill patterns are enabled for this model.
		/// </summary>
		bool FillKillPatternsEnabled { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
	}
}
