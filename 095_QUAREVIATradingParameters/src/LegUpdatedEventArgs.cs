namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Provides data for the event raised when a leg of a collection was replaced by another.
	/// </summary>
	/// <typeparam name="TLeg">Leg type.</typeparam>
	public class LegUpdatedEventArgs<TLeg> : LegEventArgs<TLeg>
	{
		private readonly TLeg _oldLeg;

		/// <summary>
		/// Initializes the arguments for the new <paramref name="leg"/> and the <paramref name="oldLeg"/> it replaced.
		/// </summary>
		public LegUpdatedEventArgs(TLeg leg, TLeg oldLeg)
			: base(leg)
		{
			_oldLeg = oldLeg;
		}

		/// <summary>
		/// The leg that was replaced.
		/// </summary>
		public TLeg OldLeg
		{
			get { return _oldLeg; }
		}
	}
}
