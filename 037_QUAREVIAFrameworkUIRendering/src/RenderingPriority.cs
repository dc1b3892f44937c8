using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Members are ordered from lowest to highest, so they can be compared as numbers. A frame drawn
	/// at a priority draws only the layers of that priority or higher: while a drag runs, a chart
	/// draws at Maximum, which leaves out the Normal layers (grid, notches) and keeps the rest.
	/// </summary>
	[Serializable]
	public enum RenderingPriority
	{
		Lowest,
		Low,
		Normal,
		Maximum,
		High,
		AboveText,
		ChartElementUpperLayer,
		Immediate,
		Highest
	}
}
