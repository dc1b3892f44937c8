/*
 * Wraps another IExpressionProvider. Each subscription is forwarded unchanged to the inner
 * provider, and the observer it returns is passed with the refreshable-items repository to
 * RefreshableObserver.Create, whose result is returned instead. This class adds no argument checks
 * of its own, so validation is whatever the inner provider does.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Expression
{
    internal sealed class RefreshableExpressionProvider : IExpressionProvider
    {
        private readonly IExpressionProvider _expressionProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;

        /// <summary>
        /// Stores both dependencies without null checks; they are first used when a subscription is
        /// made.
        /// </summary>
        public RefreshableExpressionProvider(IExpressionProvider expressionProvider, IRefreshableItemsRepository refreshableRepository)
        {
            _expressionProvider = expressionProvider;
            _refreshableRepository = refreshableRepository;
        }

        IObserver<TimeStampedArray> IExpressionProvider.SubscribeOnLast(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification)
        {
            return RefreshableObserver<TimeStampedArray>.Create(_expressionProvider.SubscribeOnLast(expressions, timeSeriesSpecification), _refreshableRepository);
        }

        IObserver<ISeries<TimeStampedArray>> IExpressionProvider.SubscribeOnRange(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification, int offset, uint lookbackRange)
        {
            return RefreshableObserver<ISeries<TimeStampedArray>>.Create(_expressionProvider.SubscribeOnRange(expressions, timeSeriesSpecification, offset, lookbackRange), _refreshableRepository);
        }
    }
}
