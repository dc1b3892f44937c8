namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Basic interface of a custom service provider. Provides a service
	/// for dynamic retrieve of custom services for a chart element.
	/// </summary>
	public interface ICustomServiceProvider
	{
		/// <summary>
		/// Gets a service of requested type or null.
		/// </summary>
		/// <typeparam name="T">Custom service type.</typeparam>
		/// <returns>A service of requested type or null.</returns>
		T GetService<T>() where T : class;
	}
}
