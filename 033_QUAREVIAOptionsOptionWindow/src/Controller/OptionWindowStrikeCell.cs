using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using System;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to option window strike cell. 
	/// </summary>
	internal sealed class OptionWindowStrikeCell : IOptionWindowCell, IComparable, IComparable<OptionWindowStrikeCell>
	{
		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowStrikeCell"/> class that fully represents strike cell of option window.
		/// </summary>
		/// <param name="value"> defines option window strike specification values. </param>
		public OptionWindowStrikeCell(StrikeSpecification value)
		{
			_value = value;
			HasNewData = true;
		}

		public string Text
		{
			// A strike cell has no live data, so colours are always empty and no request is ever
			// in progress.
			get { return _value.FormattedStrike; }
		}
		public Color BackgroundColor
		{
			get { return Color.Empty; }
		}
		public Color ForegroundColor
		{
			get { return Color.Empty; }
		}
		public bool IsDataRequestInProgress
		{
			get { return false; }
		}
		public bool HasNewData
		{
			get;
			set;
		}
		public int CompareTo(object obj)
		{
			// Non-strike objects become null and sort before this cell.
			return CompareTo(obj as OptionWindowStrikeCell);
		}
		public int CompareTo(OptionWindowStrikeCell other)
		{
			// Null sorts first; otherwise ordering is by numeric strike, not by the formatted
			// text.
			return ReferenceEquals(this, other) ? 0 : (other == null ? 1 : _value.Strike.CompareTo(other._value.Strike));
		}
		public override string ToString()
		{
			return Text;
		}

		private readonly StrikeSpecification _value;
	}
}
