/*
 * Immutable button cell. Ordering uses only Text, while equality also compares both enabled flags,
 * so two cells with the same text but different flags compare as 0 and still are not Equal. A null
 * text is stored as empty.
 */
using System;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
	public sealed class ButtonCellData : IComparable<ButtonCellData>, IEquatable<ButtonCellData>
	{
		public readonly string Text;
		public readonly bool IsEnabled;
		public readonly bool IsEnabledForTrading;

		public ButtonCellData(bool isEnabled, string text, bool isEnabledForTrading)
		{
			IsEnabled = isEnabled;
			Text = text ?? string.Empty;
			IsEnabledForTrading = isEnabledForTrading;
		}

		public int CompareTo(ButtonCellData other)
		{
			return Text.CompareTo(other.Text);
		}

		public bool Equals(ButtonCellData other)
		{
			if (other == null)
			{
				return false;
			}

			return IsEnabled == other.IsEnabled && IsEnabledForTrading == other.IsEnabledForTrading && Text.Equals(other.Text);
		}
	}
}
