/*
 * Label cell over grouped trade volume data that shows the volume as its value and highlights
 * itself while the latest data reports a recent trade. Each data update reads the recent-trade
 * flag. Only when that flag changes does it add or remove a notification for this cell in the
 * trade-status notification manager. It then asks the manager whether that cell's state draws at
 * the current moment, so the highlight blinks as the manager ticks the state.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ToolTip;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
	internal sealed class GroupedTradeVolumeCell : LabelCell<GroupedTradeVolumeData>
	{
		private readonly NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState>
			_tradeStatusNotificationManager;

		/// <summary>
		/// Last flag sent to the manager; it starts false, so updates that keep reporting false
		/// neither add nor remove anything.
		/// </summary>
		private bool _wasTradedRecently;

		public GroupedTradeVolumeCell(ISubscribableValueOutput<GroupedTradeVolumeData> labelOutput,
		                              IPortfolioMonitorColumn column,
		                              IPortfolioMonitorRow row,
		                              ICellComparisonManager cellComparisonManager,
		                              NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState>
		                              	tradeStatusNotificationManager)
			: base(labelOutput, column, row, cellComparisonManager)
		{
			_tradeStatusNotificationManager = QUAREVIAUtils.EnsureArgumentNotNull(tradeStatusNotificationManager, "tradeStatusNotificationManager");
		}

		public override bool IsTradeStatusHighlighted { get; protected set; }

		protected override bool UpdateCellData()
		{
			bool dataChanged = base.UpdateCellData();

			var wasTradedRecently = false;
			if (isOutputDataAvailable())
			{
				wasTradedRecently = LastOutputData.Value.WasTradedRecently;
			}

			// Runs before the highlight is read, so a state added on this update is already found
			// by isTradeStatusHighlighted.
			updateTradeStatusHighlightingNotifications(wasTradedRecently);

			bool newHighlighting = isTradeStatusHighlighted();
			// A highlight toggle alone counts as a change, so each blink phase reports changed
			// data even when the volume is the same.
			dataChanged |= IsTradeStatusHighlighted != newHighlighting;
			IsTradeStatusHighlighted = newHighlighting;

			return dataChanged;
		}

		public override object CellValue
		{
			get
			{
				// Boxed volume, or null when there is no output data or the output holds no value.
				return isOutputDataAvailable() ? LastOutputData.Value.Volume : null;
			}
		}

		private void updateTradeStatusHighlightingNotifications(bool wasTradedRecently)
		{
			// Only a change of the flag touches the manager, so a running blink state is not
			// replaced on every update.
			if (_wasTradedRecently == wasTradedRecently)
				return;

			_wasTradedRecently = wasTradedRecently;
			if (!_wasTradedRecently)
			{
				_tradeStatusNotificationManager.RemoveNotification(this);
			}
			else
			{
				_tradeStatusNotificationManager.AddNotification(this, new TradeStatusNotificationState());
			}
		}

		private bool isTradeStatusHighlighted()
		{
			TradeStatusNotificationState state;
			_tradeStatusNotificationManager.GetNotificationType(this, out state);
			// state is null when no notification is registered for this cell, which gives no
			// highlight.
			return state != null && state.ToDrawNotificationAtCurrentMoment();
		}

		private bool isOutputDataAvailable()
		{
			return LastOutputData != null && LastOutputData.Value != null;
		}
	}
}
