/*
 * Chainable builder for the headers-intersection cell. Each Append call adds one text piece with
 * its color and returns the same instance, so calls chain and the pieces keep their call order.
 * The converter writes the pieces, in that order, as headersIntersectionElement entries.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	/// <summary>
	/// Represents headers intersection cell containing a collection of pieces(substrings) of text in different colors.
	/// </summary>
	public sealed class HeadersIntersectionCellData
	{
		public HeadersIntersectionCellData(Color defaultTextColor)
		{
			_defaultTextColor = defaultTextColor;
		}

		public IEnumerable<KeyValuePair<string, Color>> Elements
		{
			[DebuggerStepThrough]
			get { return _elements; }
		}

		public HeadersIntersectionCellData AppendSpace()
		{
			// A space carries Color.Empty rather than the default color, and the converter writes
			// that as an empty color string.
			_elements.Add(new KeyValuePair<string, Color>(" ", Color.Empty));
			return this;
		}

		public HeadersIntersectionCellData AppendColon()
		{
			_elements.Add(new KeyValuePair<string, Color>(":", _defaultTextColor));
			return this;
		}

		public HeadersIntersectionCellData AppendText(string text)
		{
			_elements.Add(new KeyValuePair<string, Color>(text, _defaultTextColor));
			return this;
		}

		public HeadersIntersectionCellData AppendColoredText(string text, Color textColor)
		{
			_elements.Add(new KeyValuePair<string, Color>(text, textColor));
			return this;
		}

		#region Private Fields

		private readonly Color _defaultTextColor;
		private readonly List<KeyValuePair<string, Color>> _elements = new List<KeyValuePair<string, Color>>();

		#endregion
	}
}
