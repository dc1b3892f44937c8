namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Provides data for the event raised when a property of a leg changed.
	/// </summary>
	/// <typeparam name="TLeg">Leg type.</typeparam>
	public class LegChangedEventArgs<TLeg> : LegEventArgs<TLeg>
	{
		private readonly string _propertyName;

		/// <summary>
		/// Initializes the arguments for <paramref name="leg"/> and the property that changed.
		/// </summary>
		public LegChangedEventArgs(TLeg leg, string propertyName)
			: base(leg)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// Name of the property that changed.
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
		}
	}
}
