#region Using Directives

using System.Collections.Generic;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Represents read-only study engine market indicator collection.
	/// </summary>
	/// <typeparam name="T">Market indicator type.</typeparam>
	public interface IMarketIndicators<T> : IEnumerable<T>
	{
		/// <summary>
		/// Gets number of indicators.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the <typeparamref name="T"/> at the specified index.
		/// </summary>
		/// <remarks>
		/// Usage: myCondition = myConditions[index];
		/// </remarks>
		T this[int index] { get; }

		/// <summary>
		/// Finds the indicator by its name and returns its copy.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>indicator or null.</returns>
		T Find(string name);

		/// <summary>
		/// Checks if the specified indicator is owned by the collection (marketIndicator is same object on the memory).
		/// </summary>
		/// <param name="indicator">The market indicator.</param>
		/// <returns>True if the indicator is owned by the collection, false otherwise.</returns>
		bool Contains(T indicator);
	}
}
