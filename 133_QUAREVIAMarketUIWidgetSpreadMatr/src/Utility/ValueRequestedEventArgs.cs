/*
 * Carries a requested value together with the largest value requested so far, unless the peak is
 * fixed by the constructor flag.
 */
using System;
using System.Diagnostics;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	public sealed class ValueRequestedEventArgs : EventArgs
	{
		#region Members

		private decimal _value;

		public readonly bool IsMaxValueChanged;

		#endregion

		#region Constructors

		public ValueRequestedEventArgs(bool isMaxValueChanged, decimal value)
		{
			IsMaxValueChanged = isMaxValueChanged;
			_value = value;
			MaxRequestedValue = value;
		}

		#endregion

		#region Properties

		public decimal Value
		{
			[DebuggerStepThrough]
			get
			{
				return _value;
			}
			set
			{
				if (_value != value)
				{
					_value = value;
					if (!IsMaxValueChanged)
					{
						// For example, starting at 5 and then set to 3 and 8, MaxRequestedValue
						// ends at 8; when IsMaxValueChanged is true it stays 5.
						MaxRequestedValue = Math.Max(MaxRequestedValue, value);
					}
				}
			}
		}

		public decimal MaxRequestedValue { get; private set; }

		#endregion
	}
}
