/*
 * Turns a list of expressions plus a time-series specification into CDP query text. It hands that
 * text, the request manager, a shared mapper and a value builder to a per-instance
 * RecordsetObserverCache, which returns the observer. SubscribeOnLast fixes the window at offset 0
 * and one record and uses a LatestValueBuilder. SubscribeOnRange passes the caller's window and
 * uses a SeriesValueBuilder. Both check their arguments and the price scale before any query is
 * built.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Expression
{
    internal sealed class ExpressionProvider : IExpressionProvider
    {
        private readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// Each provider instance has its own cache, and every query built by this class goes
        /// through it.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();

        /// <summary>
        /// Static, so one mapper instance is shared by all providers and is passed both to the
        /// cache and to each value builder.
        /// </summary>
        private static readonly IDataMapper<TimeStampedArray> _expressionDataMapper = new ExpressionDataMapper();

        public ExpressionProvider(ICdpRequestManager cdpRequestManager)
        {
            _cdpRequestManager = cdpRequestManager;
        }

        IObserver<TimeStampedArray> IExpressionProvider.SubscribeOnLast(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(expressions, "expressions");
            QUAREVIAUtils.VerifyArgumentNotNull(timeSeriesSpecification, "timeSeriesSpecification");
            // A non-empty list is required because ExpressionQuery reads expressions[0] without
            // checking the count.
            QUAREVIAUtils.VerifyArgument(expressions.Count > 0, "The collection of QUAREVIA IC expressions is empty");

            // Runs after the null checks because it reads PriceScale from the specification.
            verifyPriceScale(timeSeriesSpecification.PriceScale);

            IObserverValueBuilder<TimeStampedArray> valueBuilder = new LatestValueBuilder<TimeStampedArray>(_expressionDataMapper);

            // Offset 0 with a lookback range of 1 asks for a one-record window for the
            // latest-value subscription.
            string query = ExpressionQuery.Build(expressions, timeSeriesSpecification, offset: 0, lookbackRange: 1);
            return _cache.GetOrCreateItem(query, _cdpRequestManager, _expressionDataMapper, valueBuilder);
        }

        IObserver<ISeries<TimeStampedArray>> IExpressionProvider.SubscribeOnRange(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification, int offset, uint lookbackRange)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(expressions, "expressions");
            QUAREVIAUtils.VerifyArgumentNotNull(timeSeriesSpecification, "timeSeriesSpecification");
            // lookbackRange is unsigned, so this rejects only zero, which is the same condition
            // the message states as "greater than 0".
            QUAREVIAUtils.VerifyArgument(lookbackRange != 0, "'lookbackRange' should be greater than 0.");
            QUAREVIAUtils.VerifyArgument(expressions.Count > 0, "The collection of QUAREVIA IC expressions is empty");

            verifyPriceScale(timeSeriesSpecification.PriceScale);

            IObserverValueBuilder<ISeries<TimeStampedArray>> valueBuilder = new SeriesValueBuilder<TimeStampedArray>(_expressionDataMapper);

            string query = ExpressionQuery.Build(expressions, timeSeriesSpecification, offset, lookbackRange);
            return _cache.GetOrCreateItem(query, _cdpRequestManager, _expressionDataMapper, valueBuilder);
        }

        private static void verifyPriceScale(PriceScale priceScale)
        {
            // Accepts exactly four scales: Real, Tick, TickExponential and IntegerFraction. Any
            // other value fails, with that value formatted into the message.
            QUAREVIAUtils.Verify(priceScale == PriceScale.Real || priceScale == PriceScale.Tick || priceScale == PriceScale.TickExponential || priceScale == PriceScale.IntegerFraction, "Price scale {0} is not supported.", priceScale);
        }
    }
}
