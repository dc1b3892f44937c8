/*
 * Provides the base window for toast popups: a topmost tool window that takes no focus, gets no
 * taskbar button, and has its minimise and maximise caption buttons switched off.
 */
using System;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.WindowFrame;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public class AnimatedForm : WindowFrame
	{
		private const int WS_CAPTION  = 0x00C00000;
		private const int WS_SYSMENU  = 0x00080000;
		private const int WS_CHILD    = 0x40000000;
		private const int WS_CLIPCHILDREN = 0x04000000;
		private const int WS_CLIPSIBLINGS = 0x02000000;

		private const int WS_EX_DLGMODALFRAME = 0x00000001;
		private const int WS_EX_APPWINDOW     = 0x00040000;
		private const int WS_EX_TOPMOST       = 0x00000008;
		private const int WS_EX_TOOLWINDOW    = 0x00000080;
		private const int WS_EX_CONTROLPARENT = 0x00010000;
		private const int WS_EX_NOACTIVATE    = 0x08000000;

		public AnimatedForm()
		{
            Caption.MinEnabled = false;
            Caption.MaxEnabled = false;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Zeroing the style discards whatever the base class chose, so the window gets
				// exactly the flags on the next line.
				cp.Style = 0;
				cp.Style |= (WS_CHILD | WS_CAPTION | WS_SYSMENU | WS_CLIPCHILDREN | WS_CLIPSIBLINGS);

				// Clearing WS_EX_APPWINDOW and adding WS_EX_TOOLWINDOW keeps it off the taskbar;
				// WS_EX_NOACTIVATE stops it taking focus.
				cp.ExStyle &= ~(WS_EX_APPWINDOW | WS_EX_DLGMODALFRAME);
				cp.ExStyle |= (WS_EX_CONTROLPARENT | WS_EX_TOPMOST | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE);
				return cp;
			}
		}

		/// <summary>
		/// Hides the min/max buttons again after every style change, since the constructor only
		/// disables them.
		/// </summary>
		protected override void OnStyleChanged(EventArgs e)
		{
			base.OnStyleChanged (e);
			this.Caption.MaxVisible = false;
			this.Caption.MinVisible = false;
		}
	}
}
