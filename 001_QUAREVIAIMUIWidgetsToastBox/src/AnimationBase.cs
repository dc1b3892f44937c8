/*
 * Runs one form animation: Animate raises the before callback, runs the subclass's
 * PerformAnimation, then raises the after callback in a finally block.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public abstract class AnimationBase
	{
		public AnimationBase(Form form,
			EventHandler beforeAnimation,
			EventHandler afterAnimation)
		{
			this._form = form;
			this._beforeAnimation = beforeAnimation;
			this._afterAnimation = afterAnimation;
		}

		/// <summary>
		/// If beforeAnimation throws, PerformAnimation is skipped but afterAnimation still runs
		/// before the exception reaches the caller.
		/// </summary>
		public void Animate()
		{
			try
			{
				if (_beforeAnimation != null)
				{
					this._beforeAnimation(this, EventArgs.Empty);
				}
				this.PerformAnimation();
			}
			finally
			{
				if (this._afterAnimation != null)
				{
					this._afterAnimation(this, EventArgs.Empty);
				}
			}
		}

		protected Form Form
		{
			get
			{
				return this._form;
			}
		}

		#region abstract methods
		protected abstract void PerformAnimation();
		#endregion

		private readonly Form _form;
		private readonly EventHandler _beforeAnimation;
		private readonly EventHandler _afterAnimation;

	}
}
