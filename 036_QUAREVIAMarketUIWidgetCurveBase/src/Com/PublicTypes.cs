using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
	/// <summary>
	/// The values are distinct bits so that several pressed buttons combine with a bitwise OR, as
	/// getCurrentState does; for example, Days and Years pressed gives 1 | 4 = 5, which has no
	/// named member.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags", Justification = "It's ok.")]
	public enum ButtonsState
	{
		Days = 1,

		Months = 2,

		Years = 4,
	};

	/// <summary>
	/// The Curve description structure. It represents one curve over a set of
	/// contracts. Its point coordinates are values and DateTimes of its
	/// expiration. For example, the ED CQP.1-CQP.8 curve for December-2004 would 
	/// look like these four points:
	/// <code>
	/// Curve.DateTime.Day = 15 (?)
	/// ----------------------------------
	///     Curve.DateTime   Curve.Value
	/// 1    15.12.2004            96.92
	/// 2    15.03.2005            96.09
	/// 3    15.06.2005            95.10
	/// 4    15.09.2005            94.15
	/// ----------------------------------
	///  </code>
	///  To see and distinguish the curves on the widget's panel, the user should
	/// set different colors for each one.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Curve
	{
		/// <summary>
		/// The identifier for this curve. The client is responsible for its uniqueness.
		/// </summary>
		public int CurveId;

		/// <summary>
		/// The color of the curve in RGB format.
		/// </summary>
		public int RGB;

		/// <summary>
		/// The curve line width. 
		/// </summary>
		public int Width;

		/// <summary>
		/// The text that represents the corresponding curve on the widget's panel. 
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string Title;

		/// <summary>
		/// The effective time for the curve.
		/// </summary>
		public QuareviaDateTime DateTime;

		/// <summary>
		/// The curve kind: last, bid, ask, settlement, etc.
		/// </summary>
		public CurveKind Kind;

		/// <summary>
		/// Defines whether the curve label box should be shown.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool IsLabelVisible;

		/// <summary>
		/// Defines type of the curve: linear or stacked horizontal bar.
		/// </summary>
		public CurveChartType ChartType;

		/// <summary>
		/// Defines whether the curve should show labels with values near the points.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool ShowValueLabels;
	};

	/// <summary>
	/// The host exchanges these numbers as the Kind field of Curve, so existing values must keep
	/// their numbers.
	/// </summary>
	public enum CurveKind
	{
		/// <summary>
		/// Trade
		/// </summary>
		Last = 0,

		/// <summary>
		/// Bid
		/// </summary>
		Bid = 1,

		/// <summary>
		/// Ask
		/// </summary>
		Ask = 2,

		/// <summary>
		/// Best Bid
		/// </summary>
		BestBid = 3,

		/// <summary>
		/// Best Ask
		/// </summary>
		BestAsk = 4,

		/// <summary>
		/// Settlement
		/// </summary>
		Settlement = 5,

		/// <summary>
		/// Custom data
		/// </summary>
		Custom = 6,

		/// <summary>
		/// Theoretical
		/// </summary>
		Theoretical = 7,
	};

	/// <summary>
	/// The host exchanges these numbers as the ChartType field of Curve, so existing values must
	/// keep their numbers.
	/// </summary>
	public enum CurveChartType
	{
		/// <summary>
		/// Linear
		/// </summary>
		Line = 0,

		/// <summary>
		/// Bar
		/// </summary>
		Bar = 1,
	};
}
