/*
 * Provides the at-the-money strike of one option month as a nullable int, backed by a
 * reference-counted option-group subscription. The first Subscribe opens a single observer on the
 * call options of the given month, requesting strike and at-the-money attributes; later calls only
 * raise the count, and the Unsubscribe that brings it back to zero releases the observer and
 * clears cached data. Observer state changes are forwarded through StateChanged, after which
 * callers read State and GetValue.
 */
namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Options.OptionWindow.Model.Contract;

    internal sealed class AtTheMoneyStrikeOutput : IOptionValueOutput<int?>
    {
        private static readonly IDataMapper<AtTheMoneyStrikeData> _dataMapper;

        private readonly IInstrumentGroupProvider _instrumentGroupProvider;
        private readonly string _fullSymbol;
        private readonly MonthData _monthData;

        private int _subscriptionCount;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<AtTheMoneyStrikeData>> _observer;
        /// <summary>
        /// Snapshot last scanned by GetValue; compared by reference so the rows are scanned again
        /// only when the observer hands out a new collection.
        /// </summary>
        private IEnumerable<AtTheMoneyStrikeData> _lastData;
        private AtTheMoneyStrikeData _atTheMoneyStrike;

        static AtTheMoneyStrikeOutput()
        {
            _dataMapper = new AtTheMoneyStrikeDataMapper();
        }

        public AtTheMoneyStrikeOutput(IInstrumentGroupProvider instrumentGroupProvider, string fullSymbol, MonthData monthData)
        {
            this._instrumentGroupProvider = instrumentGroupProvider;
            this._fullSymbol = fullSymbol;
            this._monthData = monthData;

            this._subscriptionCount = 0;
            this._lastData = null;
            this._atTheMoneyStrike = AtTheMoneyStrikeData.Empty;
        }

        public event EventHandler<EventArgs> StateChanged;

        public ValueRequestState State
        {
            get
            {
                // With no observer, before the first Subscribe or after the last Unsubscribe, the
                // state is Initial.
                return this._observer == null
                    ? ValueRequestState.Initial
                    : ObserverStatusConverter.Convert(this._observer.GetState().Status);
            }
        }

        public int? GetValue()
        {
            // Data is read only in the Success state; any other state yields null.
            if (this.State != ValueRequestState.Success)
            {
                return null;
            }

            var data = this._observer.GetLast();
            if (!ReferenceEquals(data, this._lastData))
            {
                this._lastData = data;
                var atTheMoneyStrike = this._lastData.FirstOrDefault(data1 => data1.IsAtTheMoneyStrike);

                // When no row is flagged, Empty is cached and GetValue returns int.MinValue rather
                // than null.
                this._atTheMoneyStrike = atTheMoneyStrike ?? AtTheMoneyStrikeData.Empty;
            }

            return this._atTheMoneyStrike.Strike;
        }

        public void Subscribe()
        {
            this._subscriptionCount++;
            // Only the first of nested subscriptions opens the observer; e.g. Subscribe,
            // Subscribe, Unsubscribe leaves the count at 1 and the observer open.
            if (this._subscriptionCount != 1)
            {
                return;
            }

            var instrumentAttributes = InstrumentAttributes.Strike | InstrumentAttributes.AtTheMoneyStrike;

            // The same month is passed for both month arguments and only call options are
            // requested.
            var customFilter = new OptionGroupSubscriptionParameters(OptionType.Call, this._monthData, this._monthData, null, null);
            this._observer = this._instrumentGroupProvider
                .SubscribeOnOptionGroup(this._fullSymbol, _dataMapper, instrumentAttributes, customFilter);
            this._observer.StateChanged += this.onObserverStateChanged;
        }

        public void Unsubscribe()
        {
            this._subscriptionCount--;
            if (this._subscriptionCount != 0)
            {
                // A count below zero means more Unsubscribe than Subscribe calls; it is logged and
                // nothing is released.
                if (this._subscriptionCount < 0)
                {
                    Log.Error("[AtTheMoneyStrikeOutput.Unsubscribe] Number of unsubscriptions exceeded number of subscriptions.");
                }

                return;
            }

            if (this._observer != null)
            {
                // Detaching before Release keeps a late state change of the released observer from
                // being forwarded.
                this._observer.StateChanged -= this.onObserverStateChanged;
                this._observer.Release();
                this._observer = null;
                this._lastData = null;
                this._atTheMoneyStrike = AtTheMoneyStrikeData.Empty;
            }
        }

        private void onObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            EventsHelper.InvokeEventHandler(this.StateChanged, this, EventArgs.Empty);
        }
    }
}
