using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Trading.UI.Parameters
{
	/// <summary>
	/// Label that shows the dialog's symbol on one line, cut off by an ellipsis when it is too long;
	/// it tells when that happens, so the dialog can offer the full symbol as a tooltip.
	/// </summary>
	public class SymbolLabel : Label
	{
		private bool _isEllipsisVisible;

		/// <summary>
		/// Raised when the text becomes cut off by an ellipsis, or whole again.
		/// </summary>
		public event EventHandler EllipsisToolTipRequested;

		/// <summary>
		/// Whether the text is cut off by an ellipsis at the label's current size.
		/// </summary>
		public bool IsEllipsisVisible
		{
			get { return _isEllipsisVisible; }
		}

		/// <inheritdoc />
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			updateEllipsis();
		}

		/// <inheritdoc />
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			updateEllipsis();
		}

		/// <inheritdoc />
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			updateEllipsis();
		}

		/// <inheritdoc />
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			updateEllipsis();
		}

		/// <summary>
		/// Draws the text on one line from the top left of the padding, with an ellipsis where it is cut off.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			var bounds = new Rectangle(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Top);
			TextRenderer.DrawText(e.Graphics, Text, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText,
				TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | (AutoEllipsis ? TextFormatFlags.EndEllipsis : 0));
		}

		private void updateEllipsis()
		{
			int availableWidth = ClientSize.Width - Padding.Horizontal;
			bool visible = AutoEllipsis && !string.IsNullOrEmpty(Text) &&
				TextRenderer.MeasureText(Text, Font, Size.Empty, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width > availableWidth;
			if (visible == _isEllipsisVisible)
				return;

			_isEllipsisVisible = visible;
			EventHandler handler = EllipsisToolTipRequested;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
