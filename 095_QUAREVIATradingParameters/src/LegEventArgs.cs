using System;

namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Provides data for the events of a leg collection about one leg.
	/// </summary>
	/// <typeparam name="TLeg">Leg type.</typeparam>
	public class LegEventArgs<TLeg> : EventArgs
	{
		private readonly TLeg _leg;

		/// <summary>
		/// Initializes the arguments for <paramref name="leg"/>.
		/// </summary>
		public LegEventArgs(TLeg leg)
		{
			_leg = leg;
		}

		/// <summary>
		/// The leg.
		/// </summary>
		public TLeg Leg
		{
			get { return _leg; }
		}
	}
}
