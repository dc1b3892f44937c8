using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	/// <summary>
	/// Runs toast animations one at a time from a single queue, drained by a Windows Forms timer on
	/// the UI thread. Show requests append slide-ins. Close requests put fade-outs at the front, or
	/// just after the latest queued fade-out, so automatic closes happen one interval apart.
	/// </summary>
	public sealed class FormAnimator
	{
		public static readonly FormAnimator Instance = new FormAnimator();

		private FormAnimator()
		{
			_timer = new Timer();
			_timer.Interval = INTERVAL;
			_timer.Tick += this.onAnimationTimerTick;
		}

		/// <summary>
		/// Animations pump messages, so a ShowForm or CloseForm during one can re-enable the timer
		/// and re-enter here; the lock makes that nested tick return and retry later.
		/// </summary>
		private void onAnimationTimerTick(object sender, EventArgs e)
		{
			if (this._locked)
			{
				return;
			}
			this._locked = true;
			this._timer.Enabled = false;
			AnimationBase a = this._animations[0];
			this._animations.RemoveAt(0);
			animate(a);
			this._timer.Enabled = (this._animations.Count > 0);
		}

		public void ShowForm(Toast form)
		{
			this._animations.Add(new SlideInAnimation(form, form.BeforeOpenAnimation, form.AfterOpenAnimation));
			_timer.Enabled = true;
		}

		public void CloseForm(Toast form, bool userAction)
		{
			FadeOutAnimation item = new FadeOutAnimation(form, form.BeforeCloseAnimation, form.AfterCloseAnimation);
			if (userAction) // manual close of the window - immediate close
			{
				this._animations.Insert(0, item);
			}
			else // automatic closing
			{
				// Example: with [Fade X, Slide B, Slide C] the last fade is at 0, so the new fade
				// goes to 2; with no fade, -1 becomes 1, then is clamped to Count.
				int index = this._animations.FindLastIndex(matcher<FadeOutAnimation>);
				index += 2; // current window is already closing (1 index) and window to be closed is next interval (2 index)
				if (index > this._animations.Count)
				{
					index = this._animations.Count;
				}
				this._animations.Insert(index, item);
			}
			
			this._timer.Enabled = (this._animations.Count > 0);
		}

		private static bool matcher<T>(AnimationBase obj)
		{
			return obj is T;
		}

		/// <summary>
		/// Swallowing ObjectDisposedException, such as from an already disposed form, keeps the
		/// queue running; the finally always releases the lock.
		/// </summary>
		private void animate(AnimationBase animation)
		{
			try
			{
				animation.Animate();
			}
			catch (ObjectDisposedException)
			{
				
			}
			finally
			{
				this._locked = false;
			}
		}

		private List<AnimationBase> _animations = new List<AnimationBase>();
		private Timer _timer;
		private bool _locked;
		private const int INTERVAL = 100;
	}
}
