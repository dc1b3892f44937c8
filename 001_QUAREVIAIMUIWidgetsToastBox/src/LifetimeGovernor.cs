/*
 * Closes timed toasts. Registered items are polled every 100 ms, and each one whose CheckTime
 * returns false is dropped and told to shut down. The timer runs only while the list is non-empty.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public sealed class LifetimeGovernor
	{
		public static readonly LifetimeGovernor Instance = new LifetimeGovernor();

		private LifetimeGovernor()
		{
			this._nodes = new List<IControllableLifetime>();
			this._timer = new Timer();
			this._timer.Interval = TIMER_INTERVAL;
			this._timer.Enabled = false;
			this._timer.Tick += this.onTimerTick;
		}

		private void onTimerTick(object sender, EventArgs e)
		{
			for (int i = 0; i < this._nodes.Count; i++)
			{
				IControllableLifetime wnd = this._nodes[i];
				if (!wnd.CheckTime())
				{
					// Stepping the index back keeps the element that slid into position i from
					// being skipped.
					this._nodes.RemoveAt(i--);
					wnd.Shutdown();
				}
			}
			this._timer.Enabled = this._nodes.Count != 0;
		}

		public void AddItem(IControllableLifetime item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Items that report not alive are ignored and never polled.
			if (!item.IsAlive)
			{
				return;
			}

			this._nodes.Add(item);
			this._timer.Enabled = true;
		}

		private const int TIMER_INTERVAL = 100;

		private List<IControllableLifetime> _nodes;
		private Timer _timer;
	}
}
