using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Members are ordered from lowest to highest, so they can be compared as numbers.
	/// </summary>
	[Serializable]
	public enum RenderingPriority
	{
		Lowest,
		Low,
		Normal,
		High,
		Highest
	}
}
