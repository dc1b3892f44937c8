/*
 * Batches repaint requests for nuggets. RegisterNuggetForInvalidate queues a nugget, and a timer
 * firing every 100 ms on a thread-pool thread drains the queue. The timer then joins the bounds of
 * the visible queued nuggets into one rectangle and asks the view to invalidate it. The queue has
 * its own lock, and a separate sync root keeps the timer callback and Dispose from running at the
 * same time. With throttling off, registration invalidates the nugget's bounds at once instead.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Framework.Core.Utility;
using System.Threading;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	internal class SpreadMatrixInvalidater : IDisposable
	{
		private const int INVALIDATE_TIMEOUT = 100; // 0.1 secs

		private bool _isDisposed;
		private readonly System.Timers.Timer _invalidateClientAreaTimer = new System.Timers.Timer();
		private readonly List<INugget> _nuggetsToBeInvalidated = new List<INugget>();
		private ISpreadMatrixView _view;
		private bool _isThrotlingUsed = true;
		private object _timerSyncRoot = new object();

		public SpreadMatrixInvalidater(ISpreadMatrixView view)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(view, "SpreadMatrixViewBase");
			_view = view;
			if (_isThrotlingUsed)
			{
				_invalidateClientAreaTimer.Interval = INVALIDATE_TIMEOUT; //milliseconds
				_invalidateClientAreaTimer.Elapsed += onInvalidateClientArea;
				_invalidateClientAreaTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Throws once disposed. Duplicates are ignored, so a nugget that changes several times
		/// within one period costs a single invalidation.
		/// </summary>
		public void RegisterNuggetForInvalidate(INugget nugget)
		{
			checkDisposed();
			if (_isThrotlingUsed)
			{
				lock (_nuggetsToBeInvalidated)
				{
					if (!_nuggetsToBeInvalidated.Contains(nugget))
					{
						_nuggetsToBeInvalidated.Add(nugget);
					}
				}
			}
			else
			{
				Rectangle nuggetBound = _view.GetNuggetBounds(nugget);
				if (!nuggetBound.IsEmpty)
				{
					_view.InvalidateRectangle(nuggetBound);
				}
			}
		}

		public void Dispose()
		{
			//To avoid possible deadlock when disposing we're acquire the lock
			//We can't use Monitor.TryEnter because this 'lock' can be used by Timer while disposing
			lock (_timerSyncRoot)
			{
				// A second Dispose does nothing.
				if (_isDisposed)
					return;

				_invalidateClientAreaTimer.Dispose();
				_isDisposed = true;
			}
		}

		private void onInvalidateClientArea(object sender, ElapsedEventArgs args)
		{
			// If Dispose or an earlier tick holds the sync root, this tick is skipped rather than
			// blocked; queued nuggets wait for the next tick.
			if (!Monitor.TryEnter(_timerSyncRoot))
				return;
			try
			{
				if (_isDisposed)
					return;
				INugget[] unvalidatedNuggets;
				lock (_nuggetsToBeInvalidated)
				{
					if (_nuggetsToBeInvalidated.Count == 0)
					{
						return;
					}
					// The queue is copied and cleared under its lock, so view calls run outside
					// it. Registrations made while painting go into the next batch.
					unvalidatedNuggets = _nuggetsToBeInvalidated.ToArray();
					_nuggetsToBeInvalidated.Clear();
				}

				Rectangle unvalidatedClientRectangle = Rectangle.Empty;
				// no need to verify that unsubscribded nuggets is exists because all of them removed from invalideter's list
				foreach (INugget nugget in unvalidatedNuggets)
				{
					// Only nuggets drawn at least once are repainted, because PaintNugget sets
					// Visible.
					if (nugget.Visible)
					{
						Rectangle nuggetBounds = _view.GetNuggetBounds(nugget);
						if (!nuggetBounds.IsEmpty)
						{
							// The first bounds are taken as they are, because a union with
							// Rectangle.Empty would stretch the area back to the origin.
							if (unvalidatedClientRectangle.IsEmpty)
							{
								unvalidatedClientRectangle = nuggetBounds;
							}
							else
							{
								unvalidatedClientRectangle = Rectangle.Union(unvalidatedClientRectangle, nuggetBounds);
							}
						}
					}
				}

				if (!unvalidatedClientRectangle.IsEmpty)
				{
					_view.InvalidateRectangle(unvalidatedClientRectangle);
				}
				Array.Clear(unvalidatedNuggets, 0, unvalidatedNuggets.Length);
			}
			finally
			{
				Monitor.Exit(_timerSyncRoot);
			}
		}

		private void checkDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException("Spread matrix invalidater is disposed: data is not updated");
			}
		}
	}
}
