namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Basic interface of a custom initialization service. Provides a service
	/// for initialization of a chart element before this element is added to a collection.
	/// </summary>
	public interface ICustomInitialization
	{
		/// <summary>
		/// Performs custom initialization of a chart element before its addition to a
		/// <see cref="ChartElementContainer">chart element container</see>.
		/// </summary>
		/// <param name="container">Element is added to this container.</param>
		void Initialize(ChartElementContainer container);
	}
}
