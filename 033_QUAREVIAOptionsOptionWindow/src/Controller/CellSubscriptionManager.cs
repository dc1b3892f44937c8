using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract;
using QUAREVIA.Options.OptionWindow.UI.Contract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides option window data subscription management: both subscribing and unsubscribing. 
	/// </summary>
	internal sealed class CellSubscriptionManager : IDisposable
	{
		/// <summary>
		/// Timer interval in milliseconds: pending unsubscriptions are checked every 10 seconds.
		/// </summary>
		private const int UNSUBSCRIPTION_COMMITTING_TIMEOUT = 10000;
		/// <summary>
		/// Seconds a cell must stay hidden before it is unsubscribed, so brief scrolling does not
		/// churn subscriptions.
		/// </summary>
		private const int UNSUBSCRIPTION_PENDING_TIMEOUT = 60;

		private readonly IOptionSupervisor _optionSupervisor;
		private readonly IOptionWindowControl _control;
		private readonly IOptionWindowDataSource _dataSource;
		private Timer _unsubscriptionCommittingTimer;
		private readonly Dictionary<ISubscribable, DateTime> _cellsPendingForUnsubscription;
		private bool _toUpdateSubscription;
		/// <summary>
		/// Initializes an instance of the <see cref="CellSubscriptionManager"/> class that sets up an option window data subscriptions. 
		/// </summary>
		/// <param name="optionSupervisor"> provides shared and single connection to underlying models (e.g. option calculation model). </param>
		/// <param name="dataSource"> option window data source provider. </param>
		/// <param name="control"> user-interface of the option window. </param>
		public CellSubscriptionManager(IOptionSupervisor optionSupervisor, IOptionWindowDataSource dataSource, IOptionWindowControl control)
		{
			_optionSupervisor = optionSupervisor;
			_dataSource = dataSource;
			_control = control;
			_cellsPendingForUnsubscription = new Dictionary<ISubscribable, DateTime>();
			_toUpdateSubscription = true;
			_unsubscriptionCommittingTimer = createTimer(UNSUBSCRIPTION_COMMITTING_TIMEOUT, onUnsubscriptionCommittingTimerTick);
		}

		/// <summary>
		/// Disposes an instance and everything that is owned. 
		/// </summary>
		public void Dispose()
		{
			disposeTimer(ref _unsubscriptionCommittingTimer, onUnsubscriptionCommittingTimerTick);
		}
		/// <summary>
		/// Establishes data subscription update procedure in the upcoming call of <see cref="Refresh"/>.
		/// </summary>
		public void PostSubscriptionUpdateRequest()
		{
			_toUpdateSubscription = true;
		}
		/// <summary>
		/// Executes prepared data subscription update procedure.
		/// </summary>
		public void Refresh()
		{
			// Coalesces many requests into at most one grid scan per Refresh.
			if (_toUpdateSubscription)
			{
				updateSubscription();
				_toUpdateSubscription = false;
			}
		}

		private void updateSubscription()
		{
			DateTime currentTime = DateTime.UtcNow;
			int rowCount = _dataSource.Rows.Count();
			int columnCount = _dataSource.Columns.Count();
			try
			{
				// Suspend and resume wrap the loop so the supervisor receives one batch of
				// changes; finally keeps it from staying suspended if a cell throws.
				_optionSupervisor.SuspendOptionValueOutputSubscription();
				for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
				{
					for (int columnIndex = 0; columnIndex < columnCount; ++columnIndex)
					{
						ISubscribable cell = _dataSource.GetCell(rowIndex, columnIndex) as ISubscribable;
						if (cell != null)
							updateSubscription(rowIndex, columnIndex, cell, currentTime);
					}
				}
			}
			finally
			{
				_optionSupervisor.ResumeOptionValueOutputSubscription();
			}
			// The timer runs only while something is pending; unsubscribe stops it again once the
			// set is empty.
			if (_unsubscriptionCommittingTimer != null && _cellsPendingForUnsubscription.Count > 0)
				_unsubscriptionCommittingTimer.Start();
		}
		private void updateSubscription(int rowIndex, int columnIndex, ISubscribable cell, DateTime currentTime)
		{
			if (_control.IsRowVisible(rowIndex) && _control.IsColumnVisible(columnIndex))
			{
				// A cell that becomes visible again is taken off the pending list and keeps its
				// subscription instead of resubscribing.
				if (!_cellsPendingForUnsubscription.Remove(cell) && !cell.IsSubscribed)
					cell.Subscribe();
			}
			else if (cell.IsSubscribed && !_cellsPendingForUnsubscription.ContainsKey(cell))
				_cellsPendingForUnsubscription.Add(cell, currentTime);
		}
		private void onUnsubscriptionCommittingTimerTick(object sender, EventArgs e)
		{
			unsubscribe();
		}
		private void unsubscribe()
		{
			// Candidates are collected first because the dictionary cannot be modified while it is
			// enumerated.
			List<ISubscribable> candidatesToUnsubscript = new List<ISubscribable>();
			DateTime currentTime = DateTime.UtcNow;
			foreach (KeyValuePair<ISubscribable, DateTime> pair in _cellsPendingForUnsubscription)
			{
				// Math.Abs makes a backward clock jump count as elapsed time instead of postponing
				// the unsubscription forever.
				if (Math.Abs((currentTime - pair.Value).TotalSeconds) >= UNSUBSCRIPTION_PENDING_TIMEOUT)
					candidatesToUnsubscript.Add(pair.Key);
			}
			try
			{
				_optionSupervisor.SuspendOptionValueOutputSubscription();
				foreach (ISubscribable cell in candidatesToUnsubscript)
				{
					cell.Unsubscribe();
					_cellsPendingForUnsubscription.Remove(cell);
				}
			}
			finally
			{
				_optionSupervisor.ResumeOptionValueOutputSubscription();
			}
			if (_cellsPendingForUnsubscription.Count == 0)
				_unsubscriptionCommittingTimer.Stop();
		}
		private static Timer createTimer(int interval, EventHandler handler)
		{
			Timer result = new Timer() { Interval = interval };
			result.Tick += handler;
			return result;
		}
		/// <summary>
		/// Unhooking the handler and nulling the field stops ticks after disposal and makes a
		/// second Dispose a no-op.
		/// </summary>
		private static void disposeTimer(ref Timer timer, EventHandler handler)
		{
			if (timer == null)
				return;
			timer.Stop();
			timer.Tick -= handler;
			timer.Dispose();
			timer = null;
		}
	}
}
