namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	/// <summary>
	/// Interface representing process of moving some ChartElement (moving splitter and so on).
	/// </summary>
	public interface IDragOperation
	{
		/// <summary>
		/// Gets a value indicating whether operation is started or not.
		/// </summary>
		bool IsStarted { get;	}
	}
}
