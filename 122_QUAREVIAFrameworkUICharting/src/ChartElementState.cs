using System;

namespace QUAREVIA.Framework.UI.Charting
{
	/// <summary>
	/// ChartElement state.
	/// </summary>
	[Serializable]
	public enum ChartElementState
	{
		/// <summary>Unknown state.</summary>
		Undefined,
		/// <summary>ChartElement is Sited.</summary>
		Sited,
		/// <summary>ChartElement is Initialized.</summary>
		Initialized,
	};
}
