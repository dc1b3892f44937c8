using System;

namespace QUAREVIA.Trading.Parameters.Spread
{
	/// <summary>
	/// What the spread model may offer for the tradable it trades.
	/// </summary>
	public sealed class ModelEnablements : SymbolModelEnablements, ICloneable
	{
		private const bool FILL_KILL_PATTERNS_ENABLED_DEFAULT = true;

		private bool _fillKillPatternsEnabled = FILL_KILL_PATTERNS_ENABLED_DEFAULT;

		/// <summary>
		/// Whether the fill-and-kill and fill-or-kill leg order types may be chosen.
		/// </summary>
		public bool FillKillPatternsEnabled
		{
			get { return _fillKillPatternsEnabled; }
			set
			{
				if (_fillKillPatternsEnabled != value)
				{
					_fillKillPatternsEnabled = value;
					RaisePropertyChanged("FillKillPatternsEnabled");
				}
			}
		}

		#region Implementation of ICloneable interface

		public object Clone()
		{
			return new ModelEnablements { FillKillPatternsEnabled = _fillKillPatternsEnabled };
		}

		#endregion
	}
}
