using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
	/// <summary>
	/// Spreadsheet model parameters - COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0D338246-03C5-4C44-83D8-8822C8DAA82D")]
	public interface ISpreadModelParameters : IModelParameters
	{
		/// <summary>
		/// Symbol name.
		/// </summary>
		new string SymbolName { [return: MarshalAs(UnmanagedType.BStr)] get; }
		/// <summary>
		/// Symbol color.
		/// </summary>
		new Color SymbolColor { get; }
		/// <summary>
		/// Overfill management mode.
		/// </summary>
		SpreadOverfillManagement OverfillManagement { get; }
		/// <summary>
		/// Align to strategy lots mode.
		/// </summary>
		SpreadAlignToStrategyLots AlignToStrategyLots { get; }
		/// <summary>
		/// Rounding mode.
		/// </summary>
		RoundingMode RoundingMode { get; }
		/// <summary>
		/// Specifies whether the model should skip the secondary leg size adjustment to the  price proportion (when market prices don't match the initial lot proportion) .
		/// </summary>
		bool SkipSecondaryPriceAdjustment { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
		
		/// <summary>
		/// Returns spread legs.
		/// </summary>
		void FillLegs([In, Out] ref SpreadLeg[] legs);
	}
}
