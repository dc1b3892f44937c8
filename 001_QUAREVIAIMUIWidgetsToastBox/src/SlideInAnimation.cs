/*
 * Reveals a form by sliding it up from its final bottom edge: a clip strip from its top grows as
 * the window rises by the same amount.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public sealed class SlideInAnimation : AnimationBase
	{
		public SlideInAnimation(Form form,
			EventHandler beforeAnimation,
			EventHandler afterAnimation)
			: base(form, beforeAnimation, afterAnimation)
		{
		}

		protected override void PerformAnimation()
		{
			int currHeight = 0;
			this.Form.Region = new Region(new Rectangle(0, 0, this.Form.Width, currHeight));

			int y = this.Form.Top;
			this.Form.Top += this.Form.Height;

			Win32.ShowWindow(this.Form.Handle, SW_SHOWNOACTIVATE);

			// Top minus STEP and strip plus STEP keep the visible bottom at y + Height; a
			// 125-pixel form ends 5 pixels high after 13 steps, which the reset corrects.
			while (currHeight < this.Form.Height)
			{
				this.Form.Top -= STEP;
				currHeight += STEP;
				this.Form.Region = new Region(new Rectangle(0, 0, this.Form.Width, currHeight));
				Application.DoEvents();
				Thread.Sleep(DELAY);
			}
			this.Form.Top = y;
			this.Form.Region = null;
		}

		private const int SW_SHOWNOACTIVATE = 4;
		private const int STEP = 10;
		private const int DELAY = 5; // ms
	}
}
