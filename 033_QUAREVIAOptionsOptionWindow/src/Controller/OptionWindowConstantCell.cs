using QUAREVIA.Options.OptionWindow.Controller.Contract;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to option window constant cell.
	/// </summary>
    internal sealed class OptionWindowConstantCell : IOptionWindowCell
	{
		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowConstantCell"/> class that represents a constant cell of option window.
		/// </summary>
		/// <param name="text"> constant cell text </param>
		public OptionWindowConstantCell(string text)
		{
			// Null text is stored as empty so ToString and the grid never see null.
			Text = text ?? string.Empty;
			// Starts true so the first render draws the text; nothing sets it again afterwards.
			HasNewData = true;
		}

		public string Text
		{
			get;
			private set;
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
		public override string ToString()
		{
			return Text;
		}
	}
}
