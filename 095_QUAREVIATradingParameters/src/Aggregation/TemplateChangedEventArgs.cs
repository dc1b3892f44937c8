using System.ComponentModel;

namespace QUAREVIA.Trading.Parameters.Aggregation
{
	/// <summary>
	/// Provides data for <see cref="Leg.LegChanged"/> event.
	/// </summary>
	public sealed class AggrLegChangedEventArgs : LegChangedEventArgs<Leg>
	{
		/// <summary>
		/// An trade side of the changed leg.
		/// </summary>
		public readonly TradeSide TradeSide;

		/// <summary>
		/// Initializes a new instance of the <see cref="AggrLegChangedEventArgs"/> class.
		/// </summary>
		/// <param name="leg">The leg.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="tradeSide">The trade side.</param>
		public AggrLegChangedEventArgs(Leg leg, string propertyName, TradeSide tradeSide)
			: base(leg, propertyName)
		{
			// Tells listeners whether the change came from the buy-side or sell-side leg set.
			this.TradeSide = tradeSide;
		}
	}

	/// <summary>
	/// Provides data for <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
	/// </summary>
	public sealed class AggrPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		/// <summary>
		/// An trade side of the changed aggregated model.
		/// </summary>
		public readonly TradeSide TradeSide;

		/// <summary>
		/// Initializes a new instance of the <see cref="AggrPropertyChangedEventArgs"/> class.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="tradeSide">The trade side.</param>
		public AggrPropertyChangedEventArgs(string propertyName, TradeSide tradeSide)
			: base(propertyName)
		{
			// Tells listeners which side's aggregated model changed, since the property name alone
			// does not say.
			this.TradeSide = tradeSide;
		}
	}
}
