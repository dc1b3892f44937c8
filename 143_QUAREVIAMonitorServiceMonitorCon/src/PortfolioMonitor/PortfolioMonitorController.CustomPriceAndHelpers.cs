/*
 * Handles custom contract prices and several helper jobs for the portfolio monitor controller. The
 * price handlers read their input from contextData.ContextInfo.Tag, call the trading controller,
 * and in most cases write the result back into that same Tag, so Tag serves as both request and
 * reply for the caller. Failures of type MonitorModelException are logged and swallowed, while
 * other exceptions reach the caller. Alert setup gathers visible indicator data into lists grouped
 * by (symbol, chart) pair. The helpers copy grid content to Excel, report async-request
 * transitions, and keep a nested suspend/resume counter that defers a structure refresh until the
 * outermost resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.CurveUi;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactoryContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.StudyManagerContract;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Service.ColumnManagerContract.Columns;
using QUAREVIA.Monitor.Service.Components;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Alerts;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource.IndicatorsData;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Enablements;
using QUAREVIA.Monitor.Service.MonitorControllerContract.SessionData;
using QUAREVIA.Monitor.Service.MonitorControllerContract.StudyRenderManagerContract;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Controls.Interfaces;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.IndicatorsData;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.UserValues;
using QUAREVIA.Monitor.Service.MonitorController.SIReplacements;
using QUAREVIA.Monitor.Service.MonitorController.StudyManagerSupervisor;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Controls.Fairness;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Actions;
using RowIndex = QUAREVIA.Framework.Domain.Data.CurveUi.StudyRenderManager.IStudyRenderManager.RowIndex;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
   #region PortfolioMonitorController
   internal sealed partial class PortfolioMonitorController : MonitorControllerBase, IPortfolioMonitorController
   {
      #region Processing

      /// <summary>
      ///    Forms, validates modified price for currently selected contract and stores it in trading component.
      /// </summary>
      /// <param name="contextData">Provides context data.</param>
      private void processCustomContractPriceEditing(PortfolioMonitorContextData contextData)
      {
         // Only MonitorModelException is caught here, so any other exception type thrown by the
         // checks or the trading controller propagates to the caller.
         try
         {
            ExceptionUtils.VerifyArgumentNotNull(contextData, "contextData");
            ExceptionUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            ExceptionUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
            // The caller passes the entered price text in Tag, so a value of any other type fails
            // this check before the row is looked up.
            ExceptionUtils.Verify(contextData.ContextInfo.Tag is string, "Tag shall be string.");
            IPortfolioMonitorRow currentRow = getRow(contextData.ContextInfo);
            string newPrice = (string) contextData.ContextInfo.Tag;
            // An empty entry counts as "no edit": Tag becomes the boolean false so the caller can
            // tell nothing was stored, and the trading controller is not called.
            if (newPrice.Equals(string.Empty))
            {
               contextData.ContextInfo.Tag = false;
               return;
            }
            _tradingController.ProcessCustomPriceEditing(contextData.TradingEntityId, currentRow.SymbolId, newPrice);
         }
         catch (MonitorModelException exception)
         {
            Log.Error(exception, "[PortfolioMonitorController.processCustomContractPriceEditing] Failed to process editing of custom contract price.");
         }
      }

      /// <summary>
      ///    Calculates contract price at distance from current.
      /// </summary>
      /// <param name="contextData">Provides context data.</param>
      private void processCalculateCustomPrice(PortfolioMonitorContextData contextData)
      {
         // Stays null when a check or the calculation throws MonitorModelException, so the caller
         // then finds a null Tag instead of the original PriceChangeInfo.
         CustomPriceData result = null;
         try
         {
            ExceptionUtils.VerifyArgumentNotNull(contextData, "contextData");
            ExceptionUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            ExceptionUtils.VerifyNotNull(contextData.ContextInfo.Tag, "Tag should not be null.");
            ExceptionUtils.Verify(contextData.ContextInfo.Tag is PriceChangeInfo, "Tag shall be PriceChangeInfo.");

            IPortfolioMonitorRow currentRow = getRow(contextData.ContextInfo);
            var priceChangeInfo = (PriceChangeInfo) contextData.ContextInfo.Tag;
            // A null or empty base price is rejected before the trading controller is asked to
            // shift it.
            ExceptionUtils.VerifyArgumentNotNullOrEmpty(priceChangeInfo.Price, "priceChangeInfo.Price");
            // The base price is moved by PriceDeltaInDistanceSteps distance steps for the row's
            // symbol under the given trading entity.
            result = _tradingController.GetPriceAtDistanceFromCurrent(currentRow.SymbolId, contextData.TradingEntityId, priceChangeInfo.Price, priceChangeInfo.PriceDeltaInDistanceSteps);
         }
         catch (MonitorModelException exception)
         {
            Log.Error(exception, "[PortfolioMonitorController.processCalculateCustomPrice] Failed to process to calculate custom contract price.");
         }
         // Runs on success and on a caught failure alike, always replacing the PriceChangeInfo
         // request in Tag with the computed data or null.
         contextData.ContextInfo.Tag = result;
      }

      /// <summary>
      ///    Gets price as plane text string to place to clipboard.
      /// </summary>
      /// <param name="contextData">Provides context data.</param>
      private void processGetPriceAsPlainText(PortfolioMonitorContextData contextData)
      {
         // Stays null on a caught failure, so the clipboard caller receives null in Tag.
         string priceAsString = null;
         try
         {
            ExceptionUtils.VerifyArgumentNotNull(contextData, "contextData");
            ExceptionUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            ExceptionUtils.Verify(contextData.Distance.HasValue, "Distance should be initialized.");
            // Unlike the other price handlers, this one takes the symbol from contextData.SymbolId
            // instead of resolving a grid row, and it needs an explicit Distance value.
            priceAsString = _tradingController.GetPriceAsPlainText(contextData.SymbolId, contextData.TradingEntityId, contextData.Distance.Value);
         }
         catch (MonitorModelException exception)
         {
            Log.Error(exception, "[PortfolioMonitorController.processGetPriceAsPlainText] Failed to process get price as plain text.");
         }
         contextData.ContextInfo.Tag = priceAsString;
      }

      /// <summary>
      ///    Resets custom contract price for specified row.
      /// </summary>
      /// <param name="contextData">Provides context data.</param>
      private void processResetCustomContractPrice(PortfolioMonitorContextData contextData)
      {
         try
         {
            ExceptionUtils.VerifyArgumentNotNull(contextData, "contextData");
            ExceptionUtils.Verify(contextData.HasTradingInfo, "Trading entity should be initialized.");
            IPortfolioMonitorRow currentRow = getRow(contextData.ContextInfo);
            _tradingController.ResetCustomPrice(contextData.TradingEntityId, currentRow.SymbolId);
            // Refreshes the model so the grid drops the cleared price; this is skipped when the
            // reset throws.
            ProcessModelDataChanged();
         }
         catch (MonitorModelException exception)
         {
            Log.Error(exception, "[PortfolioMonitorController.processResetContractPrice] Failed to process reset custom contract price.");
         }
      }

      /// <summary>
      ///    Adjusts order type (default\custom) depending on control key pressed.
      /// </summary>
      private void processAdjustOrderType()
      {
         // Button captions are left untouched while trading is not started.
         if (!_tradingController.IsStarted)
         {
            return;
         }
         // Reads the live keyboard state when called, not a key captured by some event: holding
         // Ctrl selects delta-value button names, and releasing it restores default ones.
         bool isCtrlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
         _tradingController.ButtonNameMode = isCtrlPressed ? ButtonNameMode.DeltaValues : ButtonNameMode.DefaultValues;
      }

      /// <summary>
      /// True when the click context is exactly the requested one, or when isChildBandClicked
      /// reports a child band click.
      /// </summary>
      private bool isIndicatorHeaderContextSpecified(MonitorContextInfo contextInfo, MonitorContext monitorContext)
      {
         return contextInfo.Context == monitorContext || isChildBandClicked(contextInfo);
      }

      /// <summary>
      /// Non-condition columns that do not use outputs expand each curve condition of the cell into
      /// its own alert entry; every other case takes indicator data straight from the data source
      /// manager.
      /// </summary>
      private void addCellIndicatorForAlerts(IPortfolioMonitorRow row, IPortfolioMonitorIndicatorColumn column, bool toUseOutputs, IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> indicatorsToAddAlertsFor)
      {
         if (!column.Match(ColumnTypeFilter.ConditionColumnFilter) && !toUseOutputs)
         {
            IPortfolioMonitorCell cell = _dataSourceManager.DataSource.GetCell(column, row);
            // Cells whose column holds no alert conditions add nothing.
            if (!_dataSourceManager.DataSource.ContainsConditionsForAlert(cell, column))
            {
               return;
            }

            var indicatorData = ((CellBase) cell).IndicatorData;

            foreach (var indicatorCondition in indicatorData.Curve.Conditions)
            {
               // One IndicatorData is built per condition, sharing the cell's study manager, study
               // and curve, with null as the last argument.
               addIndicatorForAlerts(new IndicatorData(indicatorData.StudyManager, indicatorData.Study, indicatorData.Curve, indicatorCondition, null), row.SymbolId,
                                     column.ChartId, indicatorsToAddAlertsFor);
            }
         }
         else
         {
            addIndicatorForAlerts(row, column, toUseOutputs, indicatorsToAddAlertsFor);
         }
      }

      private void addIndicatorForAlerts(IPortfolioMonitorRow row, IPortfolioMonitorIndicatorColumn column, bool toUseOutputs, IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> indicatorsToAddAlertsFor)
      {
         addIndicatorForAlerts(_dataSourceManager.GetIndicatorDataForAlerts(column, row.SymbolId, toUseOutputs),
                               row.SymbolId, column.ChartId, indicatorsToAddAlertsFor);
      }

      /// <summary>
      /// Groups visible indicator data under its (symbol, chart) key and drops hidden data. A key's
      /// list is created on first use, and adding the same data twice stores it twice.
      /// </summary>
      private static void addIndicatorForAlerts(IndicatorData indicatorData, SymbolId symbolId, ChartId chartId, IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> indicatorsToAddAlertsFor)
      {
         if (!indicatorData.IsVisible)
         {
            return;
         }
         IList<IndicatorData> indicatorsToAddAlertsForSubSet;
         Pair<SymbolId, ChartId> idPair = new Pair<SymbolId, ChartId>(symbolId, chartId);
         if (!indicatorsToAddAlertsFor.TryGetValue(idPair, out indicatorsToAddAlertsForSubSet))
         {
            indicatorsToAddAlertsForSubSet = new List<IndicatorData>();
            indicatorsToAddAlertsFor.Add(idPair, indicatorsToAddAlertsForSubSet);
         }
         indicatorsToAddAlertsForSubSet.Add(indicatorData);
      }

      /// <summary>
      /// Linear scan that stops at the first matching column and returns false when there are no
      /// columns.
      /// </summary>
      private bool hasColumnOfType(ColumnTypeFilter filter)
      {
         foreach (IPortfolioMonitorColumn column in _dataSourceManager.DataSource.Columns)
         {
            if (column.Match(filter))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// When the gateway account update throws MonitorModelException, the title update after it is
      /// skipped and the error is only logged.
      /// </summary>
      private void setAccountData(AccountData accountData)
      {
         try
         {
            _launchInfoProvider.UpdateGatewayAccountId(accountData.AccountId);
            _titleProvider.UpdateTradingAccountId(accountData);
         }
         catch (MonitorModelException exception)
         {
            Log.Error(exception, "[PortfolioMonitorController.setAccountData] MonitorModelException happened during account updating.");
         }
      }

      private void onTradingControllerAccountUpdated(object sender, DataEventArgs<AccountData> eventArgs)
      {
         // Custom prices are cleared before the new account is applied, so no price set under the
         // previous account stays active.
         ResetAllCustomPrice();
         setAccountData(eventArgs.Data);
         _tradingController.UpdateDefaultOrderSize();
         _launchInfoProvider.NotifyLinkedWindows();
      }
      #endregion

      #region helpers
      /// <summary>
      /// The first affected context picks the mode: a missing or symbol column copies whole parent
      /// rows, a band header copies the column, and any other cell copies one column/row pair. An
      /// out-of-range row copies nothing.
      /// </summary>
      private void copyToExcel(IEnumerable<MonitorContextData> affectedContexts)
      {
         MonitorContextInfo contextInfo = CollectionsUtil.GetElement(affectedContexts, 0).ContextInfo;
         IPortfolioMonitorColumn currentColumn = getColumn(contextInfo);
         if (currentColumn == null || currentColumn.Match(ColumnTypeFilter.SymbolColumnFilter))
         {
            //symbol cell was operated
            //this could be header of symbol band 
            //or symbol captioned studies cell
            //what we need is to copy only parent rows of the selected cells
            var rowsToCopy = new HashSet<IPortfolioMonitorRow>();
            //symbol cell may be not the only cell of the row so we need to take a single one
            foreach (MonitorContextData elem in affectedContexts)
            {
               // Several selected cells can share a parent, and the HashSet keeps each row once.
               rowsToCopy.Add(getParentRow(elem.ContextInfo));
            }
            _copyingToClipboardManager.CopyToExcel(rowsToCopy);
            return;
         }
         IPortfolioMonitorDataSource dataSource = _dataSourceManager.DataSource;

         // The row index must exist and be below the row count; for example RowId 5 with 5 rows is
         // rejected and nothing is copied.
         bool validRowId = contextInfo.RowId.HasValue && (contextInfo.RowId.Value < dataSource.Rows.Count);
         //symbol header is also "band header"
         if (MonitorContextInfo.HasAtLeastOneFlag(contextInfo.Context, MonitorContext.BandHeader))
         {
            _copyingToClipboardManager.CopyToExcel(currentColumn);
         }
         else if (validRowId)
         {
            IPortfolioMonitorRow currentRow = dataSource.Rows[contextInfo.RowId.Value];
            _copyingToClipboardManager.CopyToExcel(currentColumn, currentRow);
         }
      }

      /// <summary>
      /// Filter changes rebuild view data first, then post the cell sleeping update, then raise the
      /// modified notification.
      /// </summary>
      private void onFilteringParametersContextHolderHasBeenModified(object sender, EventArgs e)
      {
         updateModelViewData();
         PostUpdateCellSleepingModel();
         OnHasBeenModified();
      }

      private string getSymbolName(SymbolId symbolId)
      {
         return SymbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol;
      }

      /// <summary>
      /// Reports only on transitions: false to true marks requests started, true to false marks
      /// them completed, and an unchanged state reports nothing.
      /// </summary>
      private void reportAsyncRequestsCheckpoint(bool wasDataInRequest, bool isDataInRequest)
      {
         if (!wasDataInRequest && isDataInRequest)
         {
            DataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AsyncRequestsStarted);
         }
         if (wasDataInRequest && !isDataInRequest)
         {
            DataflowTracker.ReportCheckpoint(this, DataflowCheckpoint.AsyncRequestsCompleted);
         }
      }

      private void updateMetrics()
      {
         // Metrics are neither collected nor shown unless collection is enabled.
         if (!_isMetricsCollectionEnabled)
         {
            return;
         }
         MetricsData metrics = _metricsCollector.CollectMetrics();
         _portfolioMonitorControl.DisplayMetrics(metrics);
      }

      private void removeUserValueEntity(UserValueEntityId userValueEntityId)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(userValueEntityId, "UserValueEntityId");
         _userValueEntityManager.RemoveUserValueEntity(userValueEntityId);
         // Removing a whole entity changes the data layout, so a layout refresh follows rather
         // than a plain data refresh.
         ProcessDataLayoutChanged();
      }

      private void removeUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "symbolId");
         QUAREVIAUtils.VerifyArgumentNotNull(userValueEntityId, "UserValueEntityId");
         // Clears one user value for a symbol at a given distance, after which a data refresh is
         // enough.
         _userValueEntityManager.ResetUserValue(symbolId, distance, userValueEntityId);
         _dataSourceManager.Refresh();
      }

      /// <summary>
      /// Keeps order and count, replacing null or empty entries with the first unresolvable-symbol
      /// prefix; for example ["ES", "", null] becomes ["ES", prefix, prefix].
      /// </summary>
      private static ICollection<string> substituteEmptySymbols(ICollection<string> symbols)
      {
         var result = new List<string>(symbols.Count);
         foreach (string symbol in symbols)
         {
            string substitutedSymbol = string.IsNullOrEmpty(symbol) ? SymbolSpecification.UNRESOLVABLE_SYMBOL_PREFIXES[0] : symbol;
            result.Add(substitutedSymbol);
         }
         return result;
      }

      private void suspendRefresh()
      {
         // Calls nest, and every suspend needs a matching resumeRefresh.
         _refreshSuspendCount++;
      }

      private void resumeRefresh()
      {
         // An unmatched resume is logged and leaves the counter at zero instead of letting it go
         // negative.
         if (_refreshSuspendCount == 0)
         {
            Log.Error("[PortfolioMonitorController.resumeRefresh] Suspend\\Resume refresh call mismatch.");
            return;
         }
         _refreshSuspendCount--;
         // With two suspends, the first resume leaves the count at 1 and returns. The second
         // reaches 0 and refreshes only if a refresh was requested meanwhile.
         if (!_isRefreshAfterResumeRequired || _refreshSuspendCount > 0)
         {
            return;
         }
         // The flag is cleared before the refresh, so a later resume does not repeat it.
         _isRefreshAfterResumeRequired = false;
         refreshModelStructureWithoutAppearance();
      }
      #endregion
   }
   #endregion
}
