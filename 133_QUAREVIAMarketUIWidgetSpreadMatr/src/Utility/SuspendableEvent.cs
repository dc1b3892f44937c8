using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	[DebuggerDisplay("Is suspended: [{_isChangedSuspended}], Pending requests: [{_arePendingRequests}]")]
	public class SuspendableEvent<TArgs>
		where
			TArgs : EventArgs
	{
		#region Public methods

		/// <summary>
		/// Returns a value indicating whearas this instance is suspended.
		/// </summary>
		public bool IsSuspended
		{
			[DebuggerStepThrough]
			get
			{
				return _isChangedSuspended;
			}
		}

		/// <summary>
		/// Fires before the event has been fired.
		/// </summary>
		public event EventHandler<CancelEventArgs> BeforeFiring;

		/// <summary>
		/// Fires when event happens.
		/// </summary>
		public event EventHandler<TArgs> Event
		{
			[DebuggerStepThrough]
			add
			{
				// Handlers are added through AddUniqueSubscriber instead of +=, so the same
				// handler is not attached twice.
				_event = (EventHandler<TArgs>)EventsHelper.AddUniqueSubscriber(_event, value);
			}

			[DebuggerStepThrough]
			remove
			{
				_event -= value;
			}
		}

		/// <summary>
		/// Suspends event firing.
		/// </summary>
		public void SuspendFiring()
		{
			_isChangedSuspended = true;
		}

		/// <summary>
		/// Resumes event firing.
		/// </summary>
		public void ResumeFiring()
		{
			ResumeFiring(true);
		}

		/// <summary>
		/// Resumes firing pending requests if it admitted.
		/// </summary>
		/// <param name="isFirePendingRequests">Determines whearas to fire pending requests.</param>
		public virtual void ResumeFiring(bool isFirePendingRequests)
		{
			// The pending fire uses default(TArgs), which is null for class argument types.
			// Handlers must cope with null args after a resume.
			Resume(isFirePendingRequests, default(TArgs));
		}

		/// <summary>
		/// Fires the event.
		/// </summary>
		/// <param name="args">An event</param>
		public virtual void FireEvent(TArgs args)
		{
			TryInvokeEvent(args, (() => { })); //empty operation
		}

		#endregion

		#region Internal methods

		protected void Resume(bool isFirePendingRequests, TArgs args)
		{
			_isChangedSuspended = false;
			// A resume fires at most once, however many events came in while suspended. The args
			// passed to those events are dropped.
			if (isFirePendingRequests && _arePendingRequests)
			{
				FireEvent(args);
			}
		}

		protected void TryInvokeEvent(TArgs args, ThreadStart operationOnSuspended)
		{
			if (_isChangedSuspended)
			{
				// While suspended, only a flag is recorded and the callback runs. Neither
				// BeforeFiring nor the handlers are called.
				_arePendingRequests = true;
				operationOnSuspended.SafeInvoke();
				return;
			}

			var ea = new CancelEventArgs();
			BeforeFiring.InvokeEventHandler(this, ea);
			// A cancelled firing leaves the pending flag set, so a later resume will try again.
			if (ea.Cancel)
			{
				return;
			}

			_event.InvokeEventHandler(this, args);
			// The pending flag is cleared only after the handlers return. If a handler throws, the
			// flag stays set.
			_arePendingRequests = false;
		}

		#endregion

		#region Fields

		private EventHandler<TArgs> _event;
		private bool _isChangedSuspended;
		private bool _arePendingRequests;

		#endregion
	}
}
