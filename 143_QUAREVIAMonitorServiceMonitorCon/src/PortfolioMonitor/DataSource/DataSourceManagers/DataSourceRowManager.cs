/*
 * Keeps the portfolio monitor's rows in step with the symbol supervisor and the DOM depth manager,
 * and holds two stored symbol orders that decide row order whenever sorting is not SortOnAll.
 * AddMissingRows, RemoveLostRows and UpdateRows create, trim and refresh top-level rows and their
 * child rows, appending new symbols to both orders and dropping lost ones from both. ArrangeRows
 * and UpdateRowsOrder reshape those orders, and ArrangeRows and UpdateRowsOrderAndSortingMode then
 * push the order for the current SortingType to the data source. Both orders are written to and
 * read back from a bit archive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	/// <summary>
	/// Both stored orders hold only top-level symbol ids, because only addRow appends to them;
	/// child rows never appear in them.
	/// </summary>
	internal sealed class DataSourceRowManager : IArchiveSerializable
	{
		#region constructors and destructor

		public DataSourceRowManager(PortfolioMonitorDataSource dataSource, ISymbolSupervisor symbolSupervisor, ITradingController tradingController, 
			IDomDepthManager domDepthManager, IPriceDisplayHintProvider priceDisplayHintProvider, IEnablementProvider enablementProvider, 
			CellComparisonManager cellComparisonManager, IOrderGraphics orderGraphics)
		{
			// Each dependency goes through EnsureArgumentNotNull, and its returned value is what
			// gets stored.
			_dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
			_symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
			_tradingController = QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");
			_domDepthManager = QUAREVIAUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
			_priceDisplayHintProvider = QUAREVIAUtils.EnsureArgumentNotNull(priceDisplayHintProvider, "priceDisplayHintProvider");
			_enablementProvider = QUAREVIAUtils.EnsureArgumentNotNull(enablementProvider, "enablementProvider");
			_cellComparisonManager = QUAREVIAUtils.EnsureArgumentNotNull(cellComparisonManager, "cellComparisonManager");
			_orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
		}

		#endregion

		#region public methods

		public void AddMissingRows()
		{
			// A top-level row is matched by SymbolId with a null ParentRow, so child rows that
			// share the symbol are never taken for the parent. Existing rows are kept and only
			// topped up with child rows.
			foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
			{
				IPortfolioMonitorRow row = _dataSource.FindRow(row1 => row1.ParentRow == null && row1.SymbolId.Equals(symbolId)) ?? addRow(symbolId);
				addMissingChildRows(row);
			}
		}

		public void RemoveLostRows()
		{
			IList<SymbolId> symbolIds = _symbolSupervisor.GetSymbolIds();
			// Iterates a copy of the rows so that RemoveRow calls do not alter the sequence being
			// walked.
			List<IPortfolioMonitorRow> rows = new List<IPortfolioMonitorRow>(_dataSource.Rows);
			foreach (IPortfolioMonitorRow row in rows.FindAll(row => (row.ParentRow == null)))
			{
				if (!symbolIds.Contains(row.SymbolId))
				{
					_dataSource.RemoveRow(row);
					// A lost symbol keeps no children (leave count 0), and it is removed from both
					// stored orders so it does not come back in a later order push.
					removeLostChildRows(row, 0);
					_defaultSymbolsOrder.Remove(row.SymbolId);
					_lastUsedSymbolsOrder.Remove(row.SymbolId);
				}
				else
				{
					// A symbol that is still present keeps as many child rows as its current DOM
					// depth and loses any beyond it.
					int rowsToLeaveCount = _domDepthManager.GetDomDepth(row.SymbolId);
					removeLostChildRows(row, rowsToLeaveCount);
				}
			}
		}

		public void UpdateRows()
		{
			// Walks child rows as well as parents. The symbol cell is rebuilt only when the
			// specification actually changed, but the collapsed state is refreshed on every call.
			foreach (PortfolioMonitorRow row in _dataSource.Rows)
			{
				SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(row.SymbolId);
				if (!row.SymbolSpecification.Equals(symbolSpecification))
				{
					row.UpdateSymbolSpecification(symbolSpecification);
					updateSymbolCell(row);
				}
				row.IsCollapsed = (_domDepthManager.GetDomDepthMode(row.SymbolId) == DomDepthMode.DomMiddle);
			}
		}

		public void UpdateRowsOrderAndSortingMode(SortingData sortingData, IEnumerable<IPortfolioMonitorRow> rows)
		{
			Log.Info("[DataSourceRowManager.UpdateRowsOrderAndSortingMode] Started.");
			
			_cellComparisonManager.SortingData = sortingData;
			
			// With SortOnAll no stored order is used, so the row order is neither rewritten nor
			// pushed.
			if (comparisonByIndices)
			{
				if (rows != null)
				{
					UpdateRowsOrder(rows, _cellComparisonManager.SortingData.SortingType);
				}
				_dataSource.UpdateRowsOrder(getOrderedSymbolIdsFor(_cellComparisonManager.SortingData.SortingType));
			}

			Log.Info("[DataSourceRowManager.UpdateRowsOrderAndSortingMode] Completed.");
		}

		public void UpdateRowsOrder(IEnumerable<IPortfolioMonitorRow> sourceOrder, SortingType sortingType)
		{
			Log.Info("[DataSourceRowManager.UpdateRowsOrder] Started.");

			// Gets the live stored list, not a copy, so the loop below edits the stored order in
			// place. For any sorting type other than SortOnDemand or SortOnNever this is a fresh
			// empty list, and nothing is kept.
			List<SymbolId> currentOrder = getOrderedSymbolIdsFor(sortingType);
			var sourceOrderSymbolIds = extractSymbolIds(sourceOrder);
			
			var sourceOrderActiveSymbolIndex = 0;
			// Slots that hold a symbol present in sourceOrder are refilled in sourceOrder's
			// sequence, and all other symbols keep their slots. Example: current [A,B,C,D] with
			// source [D,B] turns slots 1 and 3 into D and B, giving [A,D,C,B].
			for (var i = 0; i < currentOrder.Count; i++)
			{
				if (sourceOrderSymbolIds.Contains(currentOrder[i]))
				{
					currentOrder[i] = sourceOrderSymbolIds[sourceOrderActiveSymbolIndex];
					sourceOrderActiveSymbolIndex++;
				}
			}

			Log.Info("[DataSourceRowManager.UpdateRowsOrder] Completed.");
		}

		public void ArrangeRows(IList<SymbolId> symbolIdsToArrange, SymbolId anchorSymbolId, bool pasteBefore, bool isDragDrop)
		{
			Log.Info("[DataSourceRowManager.ArrangeRows] Started.");

			// A non-drag arrange changes both orders. A drag-drop leaves the default order alone
			// and changes only the last-used order, which under SortOnNever is first reset to a
			// copy of the default.
			if (!isDragDrop)
			{
				arrangeRows(_defaultSymbolsOrder, symbolIdsToArrange, anchorSymbolId, pasteBefore);
			}
			else if (_cellComparisonManager.SortingData.SortingType == SortingType.SortOnNever)
			{
				_lastUsedSymbolsOrder = new List<SymbolId>(_defaultSymbolsOrder);
			}

			arrangeRows(_lastUsedSymbolsOrder, symbolIdsToArrange, anchorSymbolId, pasteBefore);
			if (comparisonByIndices)
			{
				_dataSource.UpdateRowsOrder(getOrderedSymbolIdsFor(_cellComparisonManager.SortingData.SortingType));
			}

			Log.Info("[DataSourceRowManager.ArrangeRows] Completed.");
		}

		public void UpdateSyntheticStrategyColor()
		{
			IPortfolioMonitorColumn symbolColumn = _dataSource.Columns[0];
			foreach (PortfolioMonitorRow row in _dataSource.Rows)
			{
				(_dataSource.GetCellData(row, symbolColumn) as SymbolCell).UpdateSyntheticStrategyColor();
			}
		}

		#endregion

		#region IArchiveSerializable implementation

		/// <summary>
		/// The version comes from the caller rather than the archive. Version 0 has a single list
		/// that seeds both orders, and version 1 has the last-used list followed by the default
		/// list.
		/// </summary>
		public void DeserializeUnversioned(IBitReader archive, byte version)
		{
			switch (version)
			{
				case 0x0:
					deserializeVersion0(archive);
					break;
				case 0x1:
					deserializeVersion1(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(DataSourceRowManager));
					break;
			}
		}

		public void Serialize(IBitWriter archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			
			// The version byte must come first, because Deserialize reads it before anything else
			// and accepts only SERIALIZATION_VERSION.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		public void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			
			byte version = archive.ReadByte();
			switch (version)
			{
				case SERIALIZATION_VERSION:
					// Version 2 has the same layout as version 1, last-used list then default
					// list, which is the order serializeRecentVersion writes.
					deserializeVersion2(archive);
					return;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(DataSourceRowManager));
					return;
			}
		}

		#endregion

		#region private and internal methods

		/// <summary>
		/// True for every sorting type except SortOnAll; only then are the stored orders edited
		/// through UpdateRowsOrder and pushed to the data source.
		/// </summary>
		private bool comparisonByIndices
		{
			[DebuggerStepThrough]
			get { return _cellComparisonManager.SortingData.SortingType != SortingType.SortOnAll; }
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			ArchiveUtils.WriteListOfT(archive, serializeSymbolId, _lastUsedSymbolsOrder);
			ArchiveUtils.WriteListOfT(archive, serializeSymbolId, _defaultSymbolsOrder);
		}

		private void deserializeVersion0(IBitReader archive)
		{
			_lastUsedSymbolsOrder = ArchiveUtils.ReadListOfT(archive, deserializeSymbolId);
			// Copies the list so that later changes to one order do not show in the other.
			_defaultSymbolsOrder = new List<SymbolId>(_lastUsedSymbolsOrder);
		}

		private void deserializeVersion1(IBitReader archive)
		{
			deserializeVersion0(archive);
			// Runs after the version 0 read, so the second list replaces the copied default order.
			_defaultSymbolsOrder = ArchiveUtils.ReadListOfT(archive, deserializeSymbolId);
		}

		private void deserializeVersion2(IBitReader archive)
		{
			deserializeVersion1(archive);
		}

		private IPortfolioMonitorRow addRow(SymbolId symbolId)
		{
			SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
			// The collapsed state follows the DOM mode at creation time; UpdateRows refreshes it
			// later.
			bool isCollapsed = _domDepthManager.GetDomDepthMode(symbolId) == DomDepthMode.DomMiddle;
			var row = new PortfolioMonitorRow(symbolId, symbolSpecification, _priceDisplayHintProvider, _enablementProvider, _tradingController, isCollapsed);
			// The row is added to the data source before its symbol cell is built, and its symbol
			// is then appended to the end of both stored orders.
			_dataSource.AddRow(row);
			updateSymbolCell(row);
			_defaultSymbolsOrder.Add(row.SymbolId);
			_lastUsedSymbolsOrder.Add(row.SymbolId);
			return row;
		}

		private void addMissingChildRows(IPortfolioMonitorRow row)
		{
			var parentRow = (PortfolioMonitorRow) row;
			int rowsToAddNumber = _domDepthManager.GetDomDepth(parentRow.SymbolId);
			// Starts at the current child count, so existing children stay and only the missing
			// indices are created. Example: with 2 children and a depth of 5, children 2, 3 and 4
			// are added. A depth at or below the count adds nothing.
			for (int i = parentRow.ChildRows.Count; i < rowsToAddNumber; i++)
			{
				var childRow = new PortfolioMonitorRow(parentRow, i);
				_dataSource.AddRow(childRow);
				parentRow.AddChildRow(childRow);
				updateSymbolCell(childRow);
			}
		}

		private void removeLostChildRows(IPortfolioMonitorRow row, int rowsToLeaveCount)
		{
			var parentRow = (PortfolioMonitorRow) row;
			// Removes from the last child backwards, so index i - 1 is always the current last
			// child. Example: with 5 children and a leave count of 2, children 4, 3 and 2 go.
			for (int i = parentRow.ChildRows.Count; i > rowsToLeaveCount; i--)
			{
				var childRow = (PortfolioMonitorRow) parentRow.ChildRows[i - 1];
				_dataSource.RemoveRow(childRow);
				parentRow.RemoveChildRow(childRow);
			}
		}

		private void updateSymbolCell(IPortfolioMonitorRow row)
		{
			IPortfolioMonitorColumn symbolColumn = _dataSource.Columns[0];
			var symbolCell = _dataSource.GetCellData(row, symbolColumn) as SymbolCell;
			// A replaced cell keeps its display index and context. A first cell takes the row's
			// max index plus one.
			int psn = symbolCell == null ? _dataSource.GetMaxIndex(row) + 1 : symbolCell.DisplayIndex;
			// Only top-level rows show the symbol text; child rows get an empty string.
			string symbol = (row.ParentRow == null) ? row.SymbolSpecification.DisplaySymbol : string.Empty;
			var context = symbolCell == null ? null : symbolCell.Context;
			_dataSource.SetCellData(symbolColumn, row, new SymbolCell(_orderGraphics, symbolColumn, row, symbol, psn, _cellComparisonManager, context));
		}

		private List<SymbolId> getOrderedSymbolIdsFor(SortingType sortingType)
		{
			switch (sortingType)
			{
				case SortingType.SortOnDemand:
					// Returns the stored list itself, so callers that change the result also
					// change the stored order.
					return _lastUsedSymbolsOrder;
				case SortingType.SortOnNever:
					return _defaultSymbolsOrder;
			}
			return new List<SymbolId>();
		}

		private static void arrangeRows(List<SymbolId> modifiedCollection, ICollection<SymbolId> symbolIdsToArrange, SymbolId anchorSymbolId, bool pasteBefore)
		{
			// The moved ids are removed first, so inserting them again cannot leave duplicates.
			modifiedCollection.RemoveAll(symbolIdsToArrange.Contains);
			int index;
			if (anchorSymbolId == null)
			{
				// With no anchor, the moved symbols are appended at the end.
				index = modifiedCollection.Count;
			}
			else
			{
				// Example: [A,B,C,D], move [B] after C: after removal [A,C,D], C is at 1, insert
				// at 2 gives [A,C,B,D]. IndexOf returns -1 when the anchor is absent (e.g. it is
				// one of the moved symbols), so the moved symbols then go to the front.
				index = modifiedCollection.IndexOf(anchorSymbolId);
				index += pasteBefore ? 0 : 1;
				index = Math.Max(index, 0);
			}
			modifiedCollection.InsertRange(index, symbolIdsToArrange);
		}

		/// <summary>
		/// Keeps the rows' enumeration order, which UpdateRowsOrder uses as the new sequence.
		/// </summary>
		private static List<SymbolId> extractSymbolIds(IEnumerable<IPortfolioMonitorRow> rows)
		{
			var symbolIds = new List<SymbolId>();
			foreach (IPortfolioMonitorRow row in rows)
			{
				symbolIds.Add(row.SymbolId);
			}
			return symbolIds;
		}

		private static void serializeSymbolId(IBitWriter writer, SymbolId symbolId)
		{
			symbolId.Serialize(writer);
		}

		private static SymbolId deserializeSymbolId(IBitReader reader)
		{
			return new SymbolId(reader);
		}
		
		#endregion

		#region fields

		/// <summary>
		/// Written by Serialize; Deserialize accepts only this value, and older versions are read
		/// through DeserializeUnversioned.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 2;

		private readonly PortfolioMonitorDataSource _dataSource;
		private readonly CellComparisonManager _cellComparisonManager;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly ITradingController _tradingController;
		private readonly IDomDepthManager _domDepthManager;
		private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
		private readonly IEnablementProvider _enablementProvider;
		private readonly IOrderGraphics _orderGraphics;
		/// <summary>
		/// Order used for SortOnNever; Serialize writes it after the last-used order.
		/// </summary>
		private List<SymbolId> _defaultSymbolsOrder = new List<SymbolId>();
		/// <summary>
		/// Order used for SortOnDemand; ArrangeRows changes it on every call.
		/// </summary>
		private List<SymbolId> _lastUsedSymbolsOrder = new List<SymbolId>();

		#endregion
	}
}
