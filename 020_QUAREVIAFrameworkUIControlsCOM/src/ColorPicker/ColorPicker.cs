/*
 * Wraps the framework color picker popup for COM clients. A client calls Show with an owner window
 * handle, a screen position and the starting color and no-color state; the wrapper copies these
 * into one popup instance that it keeps for its whole lifetime. When that popup's Closed event
 * fires, the wrapper raises at most one COM event, reporting either the new color or the new
 * no-color flag.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.Controls.COM.ColorPicker
{
	[Guid(Constants.Guids.IColorPickerControlEvents)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IColorPickerControlEvents
	{
#pragma warning disable CA1707
#pragma warning disable SA1300
		void OnColorSelected(Color color);
		void OnNoColorSelected(Boolean noColor);
#pragma warning restore CA1707
#pragma warning restore SA1300
	}

	[Guid(Constants.Guids.IColorPicker)]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IColorPicker
	{
		void Show(IntPtr handle, int x, int y, Color currentColor, Boolean noColor);

		ColorPickerItems DisplayedItems
		{set;}
	}

	[Guid(Constants.Guids.ColorPickerItems)]
	[ComVisible(true)]
	[Flags]
	public enum ColorPickerItems
	{
		None = 0,
		PickColor = 1,
		NoColor = 2,
		/// <summary>
		/// Combines both flags, giving the value 3.
		/// </summary>
		All = PickColor | NoColor,
		Default = PickColor
	};

	[ComSourceInterfaces(typeof(IColorPickerControlEvents))]
	public sealed class ColorPicker : IColorPicker
	{
		private delegate void OnColorSelectedEventHandler(Color color);
		private delegate void OnNoColorSelectedEventHandler(Boolean noColor);

		#region Public interface

		public ColorPicker()
		{
			_colorPicker = new QUAREVIA.Framework.UI.Controls.ColorPicker.ColorPicker { ToFilterMouseMessageOnCancelingPopup = true };
			_colorPicker.Closed += onColorPickerClosed;
		}

		void IColorPicker.Show(IntPtr handle, Int32 x, Int32 y, Color currentColor, Boolean noColor)
		{
			// A second Show while the popup is open is ignored, so the open popup's state is not
			// overwritten.
			if (_colorPicker.IsShown) return;
			_colorPicker.SelectedColor = currentColor;
			_colorPicker.NoColor = noColor;
			// A zero handle shows the popup with no owner window.
			_colorPicker.Show((handle == IntPtr.Zero) ? null : new Win32Window(handle), new Point(x, y));
		}

		ColorPickerItems IColorPicker.DisplayedItems
		{set{_colorPicker.SetDisplayedItems(value);}}

		#endregion

		#region Internal implementation

		/// <summary>
		/// The ComSourceInterfaces attribute connects COM sinks to these events by matching their
		/// names to the methods of the events interface, so renaming them breaks the link.
		/// </summary>
		private event OnColorSelectedEventHandler OnColorSelected;
		private event OnNoColorSelectedEventHandler OnNoColorSelected;

		private void onColorPickerClosed(Object sender, EventArgs e)
		{
			// A color change takes precedence: if both values were modified and a color handler
			// exists, only OnColorSelected fires.
			if ((OnColorSelected != null) && _colorPicker.WasSelectedColorModified)
			{
				// Copying the delegate to a local means a handler that unsubscribes after the null
				// check cannot cause a null call.
				var handlerDelegate = OnColorSelected;
				Color color = _colorPicker.SelectedColor;
				handlerDelegate(color);
			}
			else if ((OnNoColorSelected != null) && _colorPicker.WasNoColorOptionModified)
			{
				var handlerDelegate = OnNoColorSelected;
				Boolean noColor = _colorPicker.NoColor;
				handlerDelegate(noColor);
			}
		}

		#endregion

		#region Private fields

		private readonly QUAREVIA.Framework.UI.Controls.ColorPicker.ColorPicker _colorPicker;

		#endregion
	}
}
