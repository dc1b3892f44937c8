/*
 * Looks up commodity, underlying symbol and description for an option symbol through a label
 * subscription and exposes the outcome as Data and Status. Resolve clears any earlier request,
 * subscribes for three labels and runs updateState at once and on every value or state change of
 * the observer. Status moves from NotStarted to InProgress, then to Resolved when a complete row
 * arrives or Unresolved on failure; both end states release the observer, so later events are
 * ignored. The nested mapper turns each label row into an OptionSeriesInfo and trims the
 * description.
 */
namespace QUAREVIA.Options.OptionWindow.Model
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Service.CdpClientContract.Label;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract;
    using ArgumentNullException = System.ArgumentNullException;
    using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
    using InvalidOperationException = System.InvalidOperationException;

    internal sealed class OptionSeriesInfoRequest
    {
        private readonly ICdpAdapter _cdpAdapter;
        private readonly DataMapper _dataMapper = new DataMapper();

        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<OptionSeriesInfo> _observer;

        public OptionSeriesInfoRequest(ICdpAdapter cdpAdapter)
        {
            _cdpAdapter = cdpAdapter;
        }

        public OptionSeriesInfo Data { get; private set; }

        public ResolutionStatus Status { get; private set; }

        public void Resolve(string symbol)
        {
            // A null or empty symbol is ignored without clearing, so the previous Data and Status
            // stay in place.
            if (string.IsNullOrEmpty(symbol))
            {
                return;
            }

            Clear();

            // The mapper reads columns 0, 1 and 2 in this label order.
            var requestedLabels = new[] { "optioncommodity", "optionundsymbol", "longdescription" };
            _observer = _cdpAdapter.LabelProvider.Subscribe(symbol, requestedLabels, PriceScale.Regular, _dataMapper, new LabelSubscriptionParameters());
            _observer.LastChanged += this.updateState;
            _observer.StateChanged += this.updateState;
            // Called directly because the observer may already hold data or a final state before
            // it raises any event.
            this.updateState(_observer, EventArgs.Empty);
        }

        public void Clear()
        {
            this.cancelRequest();
            this.Data = this._dataMapper.Empty;
            this.Status = ResolutionStatus.NotStarted;
        }

        private void cancelRequest()
        {
            if (_observer != null)
            {
                _observer.StateChanged -= this.updateState;
                _observer.LastChanged -= this.updateState;
                _observer.Release();
                _observer = null;
            }
        }

        private void updateState(object sender, EventArgs e)
        {
            if (_observer == null)
            {
                return;
            }

            // Set on every call, so a partial row keeps the request InProgress until IsComplete.
            this.Status = ResolutionStatus.InProgress;

            if (_observer.GetState().Status == ObserverStatus.Initial)
            {
                return;
            }

            if (_observer.GetState().Status == ObserverStatus.Failure)
            {
                Log.Warn("[OptionSeriesInfoRequest.updateState] Request failed.");
                this.Status = ResolutionStatus.Unresolved;
                this.cancelRequest();
                return;
            }

            // Partial data is published while still incomplete, so Data can change before Status
            // reaches Resolved.
            this.Data = this._observer.GetLast();

            if (this.Data.IsComplete)
            {
                this.Status = ResolutionStatus.Resolved;
                this.cancelRequest();
            }
        }

        /// <summary>
        /// Maps columns 0 to 2 to commodity, underlying symbol and description, replacing null
        /// strings with empty ones; a null row, a bad index or a read failure is logged and mapped
        /// to Empty.
        /// </summary>
        private class DataMapper : EquatableType, IDataMapper<OptionSeriesInfo>
        {
            public OptionSeriesInfo Create(IDataRow dataRow)
            {
                try
                {
                    QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

                    return new OptionSeriesInfo
                    {
                        Commodity = dataRow.AsString(0) ?? string.Empty,
                        UnderlyingSymbol = dataRow.AsString(1) ?? string.Empty,
                        Description = stripStrikeInfo(dataRow.AsString(2) ?? string.Empty),
                        IsComplete = dataRow.IsCompleted
                    };
                }
                catch (ArgumentNullException exception)
                {
                    Log.Error(exception, "[OptionSeriesInfoRequest.Create] Error mapping data row.");
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    Log.Error(exception, "[OptionSeriesInfoRequest.Create] Error mapping data row.");
                }
                catch (InvalidOperationException exception)
                {
                    Log.Error(exception, "[OptionSeriesInfoRequest.Create] Error mapping data row.");
                }

                return this.Empty;
            }

            public OptionSeriesInfo Empty
            {
                get { return default(OptionSeriesInfo); }
            }

            private static string stripStrikeInfo(string description)
            {
                // Everything from the last comma on is dropped: "A, B, C" becomes "A, B". Without
                // a comma the whole description becomes empty, not unchanged.
                var strikeInfoStartIndex = description.LastIndexOf(',');

                return strikeInfoStartIndex >= 0
                    ? description.Remove(strikeInfoStartIndex)
                    : string.Empty;
            }
        }
    }
}
