/*
 * Keeps an instrument monitor's title in step with its symbol and with the data state of its
 * virtual table. Symbol updates store the names and the validity and resolution flags, then
 * publish a title. Changes to table cells and table structure trigger a scan of every cell. The
 * in-request template stays until no cell is waiting for data, after which the title switches to
 * the plain format. Dispose detaches both table handlers.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Monitor.Service.MonitorControllerContract;
	using System;

	/// <summary>
	/// Provides title for <see cref="IndicatorAnalyticsController"/>.
	/// </summary>
	internal sealed class TitleProvider : TitleProviderBase, IDisposable
	{
		private readonly IVirtualTableUI _table;
		private string _shortSymbol;
		private string _longSymbol;
		private bool _isSymbolResolved;
		/// <summary>
		/// This flag starts true. Only checkCellsState clears it, and symbol updates and structure
		/// updates set it back to true.
		/// </summary>
		private bool _isDataRequestInProgress = true;
		private bool _isValid = true;

		/// <summary>
		/// Initializes a new instance of  the <see cref="TitleProvider"/> class.
		/// </summary>
		/// <param name="table"><see cref="IVirtualTableUI"/> to work with.</param>
		public TitleProvider(IVirtualTableUI table)
		{
			_table = table.EnsureArgumentNotNull();

			_isDataRequestInProgress = true;
			_isSymbolResolved = false;

			_table.CellsChanged += table_CellsChanged;
			_table.StructureUpdateFinished += table_StructureUpdateFinished;
		}

		public void Dispose()
		{
			_table.CellsChanged -= table_CellsChanged;
			_table.StructureUpdateFinished -= table_StructureUpdateFinished;
		}

		/// <summary>
		/// Updates symbol associated with current title.
		/// </summary>
		/// <param name="proposedSymbol">Proposed symbol.</param>
		public void UpdateSymbol(string proposedSymbol)
		{
			// A single name fills both the short and long fields and leaves the symbol unresolved.
			// The title therefore stays on the in-request template, and the cell scan is skipped
			// until the three-argument overload supplies a resolved symbol.
			updateSymbol(proposedSymbol, proposedSymbol, false, true);
		}

		/// <summary>
		/// Updates symbol associated with current title.
		/// </summary>
		/// <param name="shortSymbol">Proposed symbol.</param>
		/// <param name="longSymbol">Effective symbol.</param>
		/// <param name="isValid">Indicates whether symbol is valid or not.</param>
		public void UpdateSymbol(string shortSymbol, string longSymbol, bool isValid)
		{
			updateSymbol(shortSymbol, longSymbol, true, isValid);
		}

		#region Base class overrides

		protected override RawTitleData CreateRawTitleData()
		{
			// The format string is chosen again from the current flags every time the base class
			// rebuilds the title.
			return new RawTitleData(new Framework.Domain.Data.TitleManager.TitleData(_longSymbol, _shortSymbol, _shortSymbol, _longSymbol), string.Empty, createFormatString());
		}

		#endregion

		private string createFormatString()
		{
			// Validity is checked first, so an unavailable contract shows its own template even
			// while cell data is still requested.
			if (!_isValid)
			{
				return Monitor.Service.Resources.InstrumentMonitor.ContractNotAvailableTemplate;
			}
			else if (_isDataRequestInProgress || !_isSymbolResolved)
			{
				return Monitor.Service.Resources.Resource.CaptionDataInRequestTemplate;
			}
			else
			{
				return "{0}";
			}
		}

		private void updateSymbol(string shortSymbol, string longSymbol, bool isSymbolResolved, bool isValid)
		{
			_shortSymbol = shortSymbol;
			_longSymbol = longSymbol;
			// Each symbol change restarts the wait, so the title is first published with the
			// in-request template. The scan below can then clear it at once if no cell is pending.
			_isDataRequestInProgress = true;
			_isSymbolResolved = isSymbolResolved;
			_isValid = isValid;

			UpdateCurrentTitleAndNotify();

			checkCellsState();
		}

		private void checkCellsState()
		{
			if (!_isSymbolResolved)
			{
				return;
			}

			if (!_isDataRequestInProgress)
			{
				return;
			}

			// The scan stops at the first cell still in request. For example, with 3 columns and 2
			// rows, all 6 cells must be clear before the flag drops and the title is published a
			// second time.
			for (int column = 0; column < _table.ColumnsCount; column++)
			{
				for (int row = 0; row < _table.RowsCount; row++)
				{
					if (_table.GetCell(column, row).State.IsCellDataInRequest)
					{
						return;
					}
				}
			}

			_isDataRequestInProgress = false;
			UpdateCurrentTitleAndNotify();
		}

		#region Event handlers

		private void table_CellsChanged(object sender, System.EventArgs e)
		{
			checkCellsState();
		}

		private void table_StructureUpdateFinished(object sender, System.EventArgs e)
		{
			// A structure change can bring new cells, so the wait is restarted and published
			// before the scan decides whether it is over.
			_isDataRequestInProgress = true;
			UpdateCurrentTitleAndNotify();
			checkCellsState();
		}
		#endregion
	}
}
