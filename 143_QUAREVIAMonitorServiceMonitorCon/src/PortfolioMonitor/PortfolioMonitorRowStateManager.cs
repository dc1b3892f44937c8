/*
 * Switches portfolio monitor rows between collapsed and expanded, and adds or removes DOM rows
 * under a top-level row. Each action changes the symbol's state in DomDepthManager, asks the
 * trading supervisor to synchronize its outputs count for that symbol, and then raises
 * DataLayoutChanged. On collapse, the visual contexts of the child rows and their cells are saved
 * to the holder first. On expand, they are restored after the layout event.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

	internal sealed class PortfolioMonitorRowStateManager
	{
		private readonly ITradingSupervisor _tradingSupervisor;
		private readonly DomDepthManager _domDepthManager;

		private readonly VisualParametersContextHolder _visualParametersContextHolder;
		private readonly IPortfolioMonitorDataSource _dataSource;

		public PortfolioMonitorRowStateManager(ITradingSupervisor tradingSupervisor, DomDepthManager domDepthManager,
			VisualParametersContextHolder visualParametersContextHolder, IPortfolioMonitorDataSource dataSource)
		{
			_tradingSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(tradingSupervisor, "tradingSupervisor");
			_domDepthManager = QUAREVIAUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
			_visualParametersContextHolder = QUAREVIAUtils.EnsureArgumentNotNull(visualParametersContextHolder, "visualParametersContextHolder");
			_dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
		}

		#region Public Events
		public event EventHandler<EventArgs> DataLayoutChanged;
		#endregion

		#region Public Methods
		/// <summary>
		/// Toggles according to the row's current IsCollapsed value. Returns how many depth steps
		/// DomDepthManager added, which is 0 when collapsing or for a null row.
		/// </summary>
		public int ChangeRowCollapsedExpandedState(IPortfolioMonitorRow row, int minDomDepthIncreaseDelta = 0)
		{
			if (row == null)
			{
				return 0;
			}

			bool expand = row.IsCollapsed;
			if (!expand)
			{
				// The contexts are gathered before the depth change, so the children are saved as
				// they stand now.
				IEnumerable<IMonitorVisualParametersContext> childContexts = getRowChildContexts(row);
				_visualParametersContextHolder.SaveHiddenContexts(row.Context, childContexts);
			}

			DomDepthMode domDepthMode = expand ? DomDepthMode.Full : DomDepthMode.Truncated;
			int increaseCount = _domDepthManager.ChangeDomDepthMode(row.SymbolId, domDepthMode, minDomDepthIncreaseDelta);
			_tradingSupervisor.SynchronizeOutputsCount(row.SymbolId);

			EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);

			if (expand)
			{
				// Gathered again after the layout event, so the restore works on the child rows as
				// they stand after expanding.
				IEnumerable<IMonitorVisualParametersContext> childContexts = getRowChildContexts(row);
				_visualParametersContextHolder.RestoreHiddenContexts(row.Context, childContexts);
			}

			return increaseCount;
		}

		public void CollapseRow(IPortfolioMonitorRow row)
		{
			if (row != null && !row.IsCollapsed)
			{
				ChangeRowCollapsedExpandedState(row);
			}
		}

		public int AddDomRows(IPortfolioMonitorRow parentRow, int minDomDepthIncreaseDelta = 0)
		{
			// Only top-level rows carry DOM rows; a child row or a null row gives 0.
			if (parentRow == null || parentRow.ParentRow != null)
			{
				return 0;
			}

			// A collapsed row is expanded instead, with the same minimum delta passed through to
			// ChangeDomDepthMode.
			if (parentRow.IsCollapsed)
			{
				return ChangeRowCollapsedExpandedState(parentRow, minDomDepthIncreaseDelta);
			}

			int increaseCount = _domDepthManager.IncreaseDomDepth(parentRow.SymbolId, minDomDepthIncreaseDelta);
			_tradingSupervisor.SynchronizeOutputsCount(parentRow.SymbolId);
			EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
			return increaseCount;
		}

		public void RemoveDomRows(IPortfolioMonitorRow parentRow, int decreaseCount = 1)
		{
			// Collapsed rows are skipped, so removing never changes a hidden depth.
			if (parentRow == null || parentRow.ParentRow != null || parentRow.IsCollapsed)
			{
				return;
			}

			_domDepthManager.DecreaseDomDepth(parentRow.SymbolId, decreaseCount);
			_tradingSupervisor.SynchronizeOutputsCount(parentRow.SymbolId);
			EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A lazy iterator that yields each child row's context followed by the contexts of its
		/// cells that provide one. Nothing is read until the caller enumerates it.
		/// </summary>
		private IEnumerable<IMonitorVisualParametersContext> getRowChildContexts(IPortfolioMonitorRow row)
		{
			foreach (IPortfolioMonitorRow childRow in row.ChildRows)
			{
				yield return childRow.Context;

				foreach (IPortfolioMonitorColumn column in _dataSource.Columns)
				{
					var cell = _dataSource.GetCell(column, childRow) as IVisualParametersContextProvider;
					if (cell != null && cell.Context != null)
					{
						yield return cell.Context;
					}
				}
			}
		}
		#endregion
	}
}
