namespace QUAREVIA.Framework.UI.Charting.Manager
{
	/// <summary>
	/// An interface that a <see cref="ChartElement">ChartElement</see> should implement in order to report to a Chart Manager about internal scale types.
	/// </summary>
	public interface IScaleTypeInformer
	{
		/// <summary>
		/// Obtains a collection of <see cref="ScaleType">ScaleTypes</see> used by a ChartElement.
		/// </summary>
		/// <returns>A collection of used <see cref="ScaleType">ScaleTypes</see>.</returns>
		System.Collections.Generic.ICollection<ScaleType> GetScaleTypes();
	}
}
