using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Rounding mode - defines how model adjusts  price deviations from the current synthetic BBO.
	/// </summary>
	[ComVisible(true)]
	[Guid("17B93EBC-BCD3-4297-9712-32D61A53130B")]
	public enum RoundingMode
	{
		/// <summary>
		/// Round down
		/// </summary>
		Down = 0,
		/// <summary>
		/// Round up
		/// </summary>
		Up,
		/// <summary>
		/// Math round
		/// </summary>
		Math
	}
}
