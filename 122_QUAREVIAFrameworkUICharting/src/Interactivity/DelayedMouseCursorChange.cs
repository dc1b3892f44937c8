using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.Services;

namespace QUAREVIA.Framework.UI.Charting.Interactivity
{
	/// <summary>
	/// The mouse cursor of a drag operation: the grab cursor is shown when the operation asks for it
	/// (on the first move, not on the press) and the cursor shown before it comes back when the
	/// operation ends. While a drag holds the capture, events bypass the z-order manager, so the
	/// cursor is set on the widget itself.
	/// </summary>
	public sealed class DelayedMouseCursorChange
	{
		private readonly ChartElement _element;
		private Cursor _previousCursor;
		private bool _isChanged;

		/// <summary>
		/// Creates the cursor change of a drag over the given element.
		/// </summary>
		public DelayedMouseCursorChange(ChartElement element)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(element, "element");
			_element = element;
		}

		/// <summary>
		/// Shows the grab cursor, once; later calls leave it as it is.
		/// </summary>
		public void SetGrabCursor()
		{
			IWidgetServices widget = _element.GetService<IWidgetServices>();
			ICursorProvider cursorProvider = _element.GetService<ICursorProvider>();
			if (_isChanged || widget == null || cursorProvider == null)
			{
				return;
			}

			_previousCursor = widget.Cursor;
			cursorProvider.SetCursor(_element, CursorType.Grab);
			widget.Cursor = cursorProvider.GetCursor(_element) ?? Cursors.Default;
			_isChanged = true;
		}

		/// <summary>
		/// Brings back the cursor shown before <see cref="SetGrabCursor"/>.
		/// </summary>
		public void SetDefaultCursor()
		{
			if (!_isChanged)
			{
				return;
			}

			_isChanged = false;
			ICursorProvider cursorProvider = _element.GetService<ICursorProvider>();
			if (cursorProvider != null)
			{
				cursorProvider.SetCursor(_element, null);
			}

			IWidgetServices widget = _element.GetService<IWidgetServices>();
			if (widget != null)
			{
				widget.Cursor = _previousCursor ?? Cursors.Default;
			}
		}
	}
}
