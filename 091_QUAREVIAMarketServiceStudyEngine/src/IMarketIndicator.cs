using System;
using System.Drawing;

using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// This interface is used for both study output series, conditions and custom conditions.
	/// </summary>
	/// <typeparam name="TValue">Type of the value data.</typeparam>
	public interface IMarketIndicator<TValue>
	{
		/// <summary>
		/// Gets the type ID of the indicator.
		/// </summary>
		Guid TypeId { get; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the indicator title which will appear in the study subgraph header or name splitter.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets the indicator color.
		/// </summary>
		Color Color { get; }

		/// <summary>
		/// Gets the current value request state.
		/// See: <see cref="ValueRequestState"/>.
		/// </summary>
		ValueRequestState ValueRequestState { get; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		TValue Value { get; }

		/// <summary>
		/// Occurs when the market indicator value is changed.
		/// </summary>
		event EventHandler ValueChanged;

		/// <summary>
		/// Inititates value requests from the underlying data manager for all the underlying market indicators.
		/// </summary>
		void SubscribeForValue();

		/// <summary>
		/// Unsubscribes this instance from any value updates and removes all the underlying market indicators.
		/// </summary>
		void UnsubscribeFromValue();
	}
}
