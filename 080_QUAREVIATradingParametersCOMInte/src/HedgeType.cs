using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Contract hedge type enum.
	/// </summary>
	[ComVisible(true)]
	[Guid("05E3B057-0079-43C8-AC5E-0020C49B96CD")]
	public enum HedgeType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Speculation.
		/// </summary>
		Speculation = 1,
		/// <summary>
		/// Arbitrage.
		/// </summary>
		Arbitrage = 2,
		/// <summary>
		/// Hedge.
		/// </summary>
		Hedge = 3,
	}
}
