using System;

namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// Base of the legs of a model (<see cref="Spread.Leg"/>, <see cref="Aggregation.Leg"/>): the leg's
	/// name, the volume format of its symbol, its place in the model's leg collection, and the
	/// <see cref="Changed"/> event its property setters raise.
	/// </summary>
	/// <typeparam name="TLeg">The leg type itself.</typeparam>
	public abstract class LegBase<TLeg> where TLeg : LegBase<TLeg>
	{
		/// <summary>
		/// Volume format of a leg made without one: five digits, no fractional digit, smallest volume 1.
		/// </summary>
		public static readonly VolumeFormatInfo VolumeFormatDefault = new VolumeFormatInfo(5, 0, 1);

		private readonly string _displayName;
		private readonly VolumeFormatInfo _volumeFormat;
		private int _index = -1;

		/// <summary>
		/// Initializes the leg with <see cref="VolumeFormatDefault"/>.
		/// </summary>
		protected LegBase(string displayName)
			: this(displayName, VolumeFormatDefault)
		{
		}

		/// <summary>
		/// Initializes the leg.
		/// </summary>
		/// <param name="displayName">Name the leg is shown under.</param>
		/// <param name="volumeFormat">Volume format of the leg's symbol.</param>
		protected LegBase(string displayName, VolumeFormatInfo volumeFormat)
		{
			_displayName = displayName;
			_volumeFormat = volumeFormat;
		}

		/// <summary>
		/// Raised after a property of the leg changed.
		/// </summary>
		public event EventHandler<LegChangedEventArgs<TLeg>> Changed;

		/// <summary>
		/// Name the leg is shown under.
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
		}

		/// <summary>
		/// Volume format of the leg's symbol.
		/// </summary>
		public VolumeFormatInfo VolumeFormat
		{
			get { return _volumeFormat; }
		}

		/// <summary>
		/// 0-based position of the leg in its leg collection; -1 while it is in none.
		/// </summary>
		public int Index
		{
			get { return _index; }
			internal set { _index = value; }
		}

		/// <summary>
		/// Raises <see cref="Changed"/> for <paramref name="propertyName"/>.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			OnChanged(new LegChangedEventArgs<TLeg>((TLeg)this, propertyName));
		}

		/// <summary>
		/// Raises <see cref="Changed"/> with <paramref name="args"/>.
		/// </summary>
		protected void OnChanged(LegChangedEventArgs<TLeg> args)
		{
			var handler = Changed;
			if (handler != null)
				handler(this, args);
		}
	}
}
