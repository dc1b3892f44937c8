/*
 * Orders cells of the portfolio monitor grid for sorting. It has one CompareCells overload per
 * cell kind, each returning a negative, zero or positive value. When both cells sit in top-level
 * rows, the overload compares them by their kind-specific value, mostly through the generic
 * compareCells and a delegate. Otherwise compareCellsIfChild keeps child rows next to their parent
 * by comparing parent cells looked up in the data source. Ties fall back to the display index of
 * each row's first-column symbol cell. SortingData must be assigned before comparing, because
 * symbol and child-row comparisons read it.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
	/// <summary>
	/// The class that implements the logic of cells comparison.
	/// </summary>
	internal sealed class CellComparisonManager : ICellComparisonManager
	{
		/// <summary>
		/// Used to fetch the first-column symbol cells for tie-breaking and the parent-row cells
		/// for child rows.
		/// </summary>
		private readonly IPortfolioMonitorDataSource _dataSource;

		public CellComparisonManager(IPortfolioMonitorDataSource dataSource)
		{
			_dataSource = dataSource;
		}

		/// <summary>
		/// Dereferenced without a null check by compareSymbolCells and
		/// invertResultIfDescendingSortOrder, so it has to be set before any comparison that
		/// reaches them.
		/// </summary>
		public SortingData SortingData { get; set; }

		#region ICellComparisonManager Members

		/// <summary>
		/// Compares two cells.
		/// Compares cells only if parent rows are the same. For different parent rows compares the upper levels.
		/// </summary>
		/// <param name="cell1">First cell.</param>
		/// <param name="cell2">Second cell.</param>
		/// <returns>Value that is negative, zero, or positive if first cell is less than, equal to, or greater than the second cell</returns>
		public int CompareCells(ConditionCell cell1, CellBase cell2)
		{
			return compareCells(cell1, cell2, compareConditionCells);
		}

		public int CompareCells<T>(ValueCell<T> cell1, CellBase cell2) where T : IComparable<T>, IEquatable<T>
		{
			return compareCells(cell1, cell2, compareValueCells);
		}

		public int CompareCells(OutputCell cell1, CellBase cell2)
		{
			return compareCells(cell1, cell2, compareOutputCells);
		}

		public int CompareCells<T>(TradingControlCell<T> cell1, CellBase cell2) where T : IComparable<T>, IEquatable<T>
		{
			// Same flow as compareCells: top-level cells compare by value, and an EmptyCell second
			// cell makes this cell the greater one. The cast assumes a non-empty second cell has
			// the same TradingControlCell<T> type.
			if (areCellsFromParentRows(cell1, cell2))
			{
				return cell2 is EmptyCell
					? 1
					: compareTradingControlCells(cell1, (TradingControlCell<T>)cell2);
			}
			return compareCellsIfChild(cell1, cell2);
		}

		public int CompareCells(SymbolCell cell1, CellBase cell2)
		{
			return compareCells(cell1, cell2, compareSymbolCells);
		}

		public int CompareCells(EmptyCell cell1, CellBase cell2)
		{
			if (areCellsFromParentRows(cell1, cell2))
			{
				// Two empty cells tie by display index. An empty cell against any other kind
				// returns -1, mirroring the +1 the other overloads return against an EmptyCell, so
				// empty cells come first in ascending order.
				if (cell2 is EmptyCell)
				{
					return compareEqualByIndices(cell1, cell2);
				}
				return -1;
			}
			return compareCellsIfChild(cell1, cell2);
		}

		public int CompareCells(UserValueCell cell1, CellBase cell2)
		{
			return compareCells(cell1, cell2, compareUserValueCells);
		}

		#endregion

		private delegate int CompareCellsDelegate<T>(T cell1, T cell2);

		/// <summary>
		/// The (T) cast throws if the second top-level cell is a different non-empty kind, so both
		/// cells are expected to come from the same column.
		/// </summary>
		private int compareCells<T>(T firstCell, CellBase secondCell, CompareCellsDelegate<T> compareCellsMethod) where T : CellBase
		{
			if (areCellsFromParentRows(firstCell, secondCell))
			{
				return secondCell is EmptyCell
					? 1
					: compareCellsMethod(firstCell, (T)secondCell);
			}
			return compareCellsIfChild(firstCell, secondCell);
		}

		private int compareConditionCells(ConditionCell cell1, ConditionCell cell2)
		{
			// Unavailable data decides first; only when both cells have data or are loading does
			// the value comparison run.
			var result = compareByDataAvailability(cell1, cell2);
			if (result != null)
			{
				return (int)result;
			}
			// Nullable.Compare puts a null Value before any non-null one; equal values, including
			// two nulls, tie-break by display index.
			result = Nullable.Compare(cell1.Value, cell2.Value);
			return result == 0
						? compareEqualByIndices(cell1, cell2)
						: (int)result;
		}

		private int compareValueCells<T>(ValueCell<T> cell1, ValueCell<T> cell2)
			where T : IComparable<T>, IEquatable<T>
		{
			var result = compareByDataAvailability(cell1, cell2);
			if (result != null)
			{
				return (int)result;
			}
			// The ordering comes from the default comparer for OutputData<T>, not from T directly.
			result = Comparer<OutputData<T>>.Default.Compare(cell1.SubscribableValueOutput.Value, cell2.SubscribableValueOutput.Value);
			return result == 0
						? compareEqualByIndices(cell1, cell2)
						: (int)result;
		}

		private int compareOutputCells(OutputCell cell1, OutputCell cell2)
		{
			var result = compareByDataAvailability(cell1, cell2);
			if (result != null)
			{
				return (int)result;
			}
			// A missing FormattedExpressionData gives null, which sorts before every number; for
			// example, null against 0.0 yields a negative result.
			double? value1 = cell1.FormattedExpressionData?.NormalizedValue;
			double? value2 = cell2.FormattedExpressionData?.NormalizedValue;
			result = Nullable.Compare(value1, value2);
			return result == 0
						? compareEqualByIndices(cell1, cell2)
						: (int)result;
		}

		private int compareTradingControlCells<T>(TradingControlCell<T> cell1, TradingControlCell<T> cell2)
			where T : IComparable<T>, IEquatable<T>
		{
			var result = compareByDataAvailability(cell1, cell2);
			if (result != null)
			{
				return (int)result;
			}
			result = Comparer<T>.Default.Compare(cell1.ValueOutput.Value, cell2.ValueOutput.Value);
			return result == 0
						? compareEqualByIndices(cell1, cell2)
						: (int)result;
		}

		private int compareSymbolCells(SymbolCell cell1, SymbolCell cell2)
		{
			// Case-insensitive, so "ibm" and "IBM" are equal. The text order is used only for
			// Dynamic sorting; any other sorting type, or equal texts, falls back to DisplayIndex.
			var result = string.Compare(cell1.Text, cell2.Text, true);
			if (SortingData.SortingType == SortingType.Dynamic && result != 0)
			{
				return result;
			}
			return cell1.DisplayIndex.CompareTo(cell2.DisplayIndex);
		}

		private int compareUserValueCells(UserValueCell cell1, UserValueCell cell2)
		{
			// Ordinal and case-sensitive, unlike the symbol comparison.
			var result = string.Compare(cell1.Text, cell2.Text, StringComparison.Ordinal);
			return result == 0
				? compareEqualByIndices(cell1, cell2)
				: result;
		}

		/// <summary>
		/// Reached when at least one cell is in a child row. A parent row is placed before its own
		/// child, and siblings of the same parent keep display-index order; these results are
		/// negated when SortOrder is Descending.
		/// </summary>
		private int compareCellsIfChild(CellBase cell1, CellBase cell2)
		{
			var parent1 = cell1.Row.ParentRow;
			var parent2 = cell2.Row.ParentRow;
			if (parent1 == null && cell1.Row == parent2)
			{
				return invertResultIfDescendingSortOrder(-1);
			}
			if (parent2 == null && parent1 == cell2.Row)
			{
				return invertResultIfDescendingSortOrder(1);
			}
			if (parent1 != null && parent1 == parent2)
			{
				var result = compareEqualByIndices(cell1, cell2);
				return invertResultIfDescendingSortOrder(result);
			}

			// The cells belong to different parents, so each is replaced by the cell of its parent
			// row in the same column, and the parents' CompareTo decides.
			return getParentCell(cell1).CompareTo(getParentCell(cell2));
		}

		private int invertResultIfDescendingSortOrder(int comparisonResult)
		{
			return SortingData.SortOrder == SortOrder.Descending
						? -comparisonResult
						: comparisonResult;
		}

		/// <summary>
		/// Moves up only one level: a top-level cell is returned as is, any other yields the cell
		/// in the same column of its ParentRow.
		/// </summary>
		private CellBase getParentCell(CellBase cell)
		{
			return cell.Row.ParentRow == null
						? cell
						: (CellBase)_dataSource.GetCell(cell.Column, cell.Row.ParentRow);
		}

		/// <summary>
		/// Compares cells by data availability.
		/// </summary>
		/// <param name="cell1">First cell.</param>
		/// <param name="cell2">Second cell.</param>
		/// <returns>Value that is negative, zero, or positive if first cell is less than, equal to, or greater than the second cell, or <c>null</c> if data comparison is needed</returns>
		private int? compareByDataAvailability(CellBase cell1, CellBase cell2)
		{
			// Cells without data sort before cells with data. Two such cells tie by display index.
			// A null result means both have data, or are loading, and the caller must compare
			// values.
			if (isDataUnavailable(cell1))
			{
				return isDataUnavailable(cell2)
						? compareEqualByIndices(cell1, cell2)
						: -1;
			}
			return isDataUnavailable(cell2)
						? 1
						: (int?)null;
		}

		#region Helpers

		private int compareEqualByIndices(CellBase cell1, CellBase cell2)
		{
			// Assumes column 0 holds a SymbolCell in every row, or the casts throw. For example,
			// display indices 3 and 5 give a negative result.
			var firstColumn = _dataSource.Columns[0];
			var symbolCell1 = (SymbolCell)_dataSource.GetCell(firstColumn, cell1.Row);
			var symbolCell2 = (SymbolCell)_dataSource.GetCell(firstColumn, cell2.Row);
			return symbolCell1.DisplayIndex.CompareTo(symbolCell2.DisplayIndex);
		}

		private static bool isDataUnavailable(CellBase cell)
		{
			// Data counts as available while a request is still running, not only after it
			// succeeded.
			return (cell.CellState.IsDataRequestSuccessful || cell.CellState.IsCellDataInRequest) == false;
		}

		private static bool areCellsFromParentRows(CellBase cell1, CellBase cell2)
		{
			// True only when both rows are top level; one top-level and one child row go to
			// compareCellsIfChild.
			return cell1.Row.ParentRow == null && cell2.Row.ParentRow == null;
		}

		#endregion
	}
}
