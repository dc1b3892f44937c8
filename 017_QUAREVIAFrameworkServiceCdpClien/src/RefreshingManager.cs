/*
 * Turns refresh signals from an IRefreshNotifier into refresh passes run through an
 * ISynchronizeInvoke. After Start subscribes, each signal queues one call to refresh with
 * BeginInvoke, unless a pass is already pending. That pass raises RefreshStarted, refreshes the
 * repository, notifies its listeners and raises RefreshFinished. The two volatile flags are shared
 * between the signalling thread and the invoke target, and signals that arrive while a pass is
 * pending are dropped rather than queued.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Refreshing;
using System;
using System.ComponentModel;

namespace QUAREVIA.Framework.Service.CdpClient
{
	internal sealed class RefreshingManager : CdpClientContract.IRefreshingManager, IRunnableComponent
	{
		#region Members

		private readonly ISynchronizeInvoke _synchronizeInvoke;
		private readonly IRefreshable _observersRepository;
		private volatile bool _isRefreshingPerforming;
		private volatile bool _isStarted;
		private readonly IRefreshNotifier _refreshNotifier;
		private readonly IDataflowTracker _dataflowTracker;

		#endregion

		#region Construction

		public RefreshingManager(IRefreshable observersRepository, ISynchronizeInvoke synchronizeInvoke, IRefreshNotifier refreshNotifier, IDataflowTracker dataflowTracker)
		{
			_observersRepository = observersRepository.EnsureArgumentNotNull("observersRepository");
			_synchronizeInvoke = synchronizeInvoke.EnsureArgumentNotNull("synchronizeInvoke");
			_refreshNotifier = refreshNotifier.EnsureArgumentNotNull("refreshNotifier");
			_dataflowTracker = dataflowTracker.EnsureArgumentNotNull("dataflowTracker");

			_isRefreshingPerforming = false;
			_isStarted = false;
		}

		#endregion

		#region Events

		public event EventHandler RefreshStarted;
		public event EventHandler RefreshFinished;

		#endregion

		#region Public Methods

		/// <summary>
		/// The flag is set before subscribing, so a signal that arrives at once is accepted; Stop
		/// undoes the two steps in the opposite order.
		/// </summary>
		public void Start()
		{
			_isStarted = true;
			_refreshNotifier.Refresh += onRefresh;
		}

		public void Stop()
		{
			_refreshNotifier.Refresh -= onRefresh;
			_isStarted = false;
		}

		#endregion

		#region Private Methods

		private void refresh()
		{
			// A pass queued before Stop can still run. It clears the pending flag here so that
			// signals after a later Start are not blocked.
			if (!_isStarted)
			{
				_isRefreshingPerforming = false;
				Log.Warn("[RefreshingManager.refresh] Instance is not started.");
				return;
			}

			using (new Core.Components.Diagnostics.DataflowTracker.DisposableDataflowReporter(_dataflowTracker, DataflowCheckpoint.RefreshingStart, DataflowCheckpoint.RefreshingEnd))
			{
				// If Refresh, NotifyListeners or an event handler throws, RefreshFinished is not
				// raised. The flag is still cleared, the reporter is still disposed, and the
				// exception surfaces on the invoke target.
				try
				{
					onRefreshStarted();
					_observersRepository.Refresh();
					_observersRepository.NotifyListeners();
					onRefreshFinished();
				}
				finally
				{
					// Cleared only after the finish event, so a signal during the refresh is skipped
					// and not queued.
					_isRefreshingPerforming = false;
				}
			}
		}

		#region Events Handlers

		private void onRefresh(object sender, EventArgs e)
		{
			if (_isRefreshingPerforming)
			{
				Log.Debug("[RefreshingManager.onRefresh] Previous refreshing process is not finished yet.");
				return;
			}

			if (_isStarted)
			{
				// Set only when a refresh is queued, so the queued refresh clears it.
				var control = _synchronizeInvoke as System.Windows.Forms.Control;
				// A Windows Forms control without a handle cannot take BeginInvoke, so in that
				// case the signal is dropped without setting the flag. Any other
				// ISynchronizeInvoke is used directly.
				if (control == null || control.IsHandleCreated)
				{
					_isRefreshingPerforming = true;
					_synchronizeInvoke.BeginInvoke(new RefreshDelegate(refresh), null);
				}
			}
		}

		private void onRefreshStarted()
		{
			EventsHelper.InvokeEventHandler(RefreshStarted, this, EventArgs.Empty);
		}

		private void onRefreshFinished()
		{
			EventsHelper.InvokeEventHandler(RefreshFinished, this, EventArgs.Empty);
		}

		#endregion

		#endregion

		#region Nested Types

		private delegate void RefreshDelegate();

		#endregion
	}
}
