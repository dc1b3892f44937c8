/*
 * Builds a fixed sample monitor once, in the constructor, and afterwards only relays the
 * indicator-parameters switch. The order of construction matters: rows are added before columns,
 * so AddColumn gives each of them an empty cell. The cells are then typed and filled, and only
 * after that is the data source handed to the control. Its data is refreshed before the control is
 * disabled and its columns are sized.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells;
using ColumnType = QUAREVIA.Monitor.Domain.Data.ColumnType;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview
{
	/// <summary>
	/// The preview of the portfolio monitor's display preference pages (060): a disabled monitor over
	/// sample symbols and their last prices, which shows the fonts and colours being chosen. Unlike
	/// <see cref="PortfolioMonitorTradingPreviewController"/> it has no trading columns and needs no
	/// controller factory.
	/// </summary>
	public sealed class PortfolioMonitorPreviewController : IPreferencesPreviewController
	{
		#region Fields

		/// <summary>
		/// The two arrays pair up by index and must stay the same length, since the fill loop runs
		/// over SAMPLE_SYMBOLS.Length.
		/// </summary>
		private static readonly string[] SAMPLE_SYMBOLS = { "CLEG2", "CLEH2", "CLEJ2" };
		private static readonly string[] SAMPLE_PRICES = { "9535", "9541", "9548" };

		private readonly PortfolioMonitorControl _previewControl = new PortfolioMonitorControl();
		private readonly DataSourceMock _previewDataSource = new DataSourceMock();

		#endregion

		#region Public methods

		public PortfolioMonitorPreviewController()
		{
			_previewControl.ResetMinimumSize();
			_previewControl.WatchListState = _previewControl.WatchListState.CopyAndChangeVisibility(false);
			// One hint object is shared by all the sample rows.
			var priceDisplayHint = new PriceDisplayHintProvider.PriceDisplayHint { TickRange = TickRange.Up };
			foreach (string symbol in SAMPLE_SYMBOLS)
			{
				SymbolSpecification specification = SymbolSpecification.CreateInState(symbol, ResolveState.Resolved, null, new Guid[0], 0, false);
				_previewDataSource.AddRow(_previewDataSource.CreateRow(specification, priceDisplayHint, null, true));
			}
			_previewDataSource.AddColumn("Symbol", ColumnType.SymbolFullNameOrSpecification);
			_previewDataSource.AddColumn("Last", ColumnType.Label);
			for (int rowIndex = 0; rowIndex < SAMPLE_SYMBOLS.Length; rowIndex++)
			{
				_previewDataSource.GetOrCreateCell<CellMock>(rowIndex, 0).Text = SAMPLE_SYMBOLS[rowIndex];
				// The Last column gets price cells while the symbol column keeps plain ones;
				// GetOrCreateCell replaces the empty cells left by AddRow and AddColumn.
				_previewDataSource.GetOrCreateCell<PriceCellMock>(rowIndex, 1).Text = SAMPLE_PRICES[rowIndex];
			}
			_previewControl.Initialize(_previewDataSource, null, null, new TradingNotificationsManagerPreviewStub(), new ColumnNotificationsManagerPreviewStub(), new DataflowTrackerStub(), new DirectXEngineManagerStub(), null, null);
			_previewControl.UpdateData();
			_previewControl.Enabled = false;
			_previewControl.SizeAllColumnsToFit();
		}

		public MonitorControlBase PreviewControl
		{
			[DebuggerStepThrough]
			get
			{
				return _previewControl;
			}
		}

		public bool AreIndicatorParametersShown
		{
			get
			{
				return _previewDataSource.AreIndicatorParametersShown;
			}
			set
			{
				_previewDataSource.AreIndicatorParametersShown = value;
				// Refreshes the control so the new setting shows at once.
				_previewControl.UpdateData();
			}
		}

		#endregion
	}
}
