/*
 * Adapts one study output to the order value output interface, exposing its normalized value and
 * formatted text. It reference-counts subscriptions, so the study is subscribed on the first
 * Subscribe and unsubscribed when the count returns to zero.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    /// <summary>
    /// Stubbed IOrderValueOutput through ambiguities with parameter types(OrderState).
    /// </summary>
    internal sealed class TcaValueOutput : IOrderValueOutput<double?>
    {
        private readonly IStudyOutput _studyOutput;
        /// <summary>
        /// Subscribe, Subscribe, Unsubscribe keeps the study subscribed, and the second Unsubscribe
        /// releases it. Going below zero logs an error and leaves the study alone.
        /// </summary>
        private int _subscriptionCount;

        public TcaValueOutput(IStudyOutput studyOutput)
        {
            _studyOutput = studyOutput;
        }

        public double? GetValue()
        {
            // Null when the study has no value yet.
            return _studyOutput.Value.HasValue ? _studyOutput.Value.Value.NormalizedValue : (double?)null;
        }

        public ValueRequestState State => _studyOutput.ValueRequestState;

        public string GetFormattedValue()
        {
            return _studyOutput.Value.HasValue ? _studyOutput.Value.Value.FormattedNormalizedValue : string.Empty;
        }

        public void Subscribe()
        {
            _subscriptionCount++;
            if (_subscriptionCount != 1)
                return;

            _studyOutput.SubscribeForValue();
        }

        public void Unsubscribe()
        {
            _subscriptionCount--;
            if (_subscriptionCount != 0)
            {
                if (_subscriptionCount < 0)
                    Log.Error("[TcaValueOutput.Unsubscribe] Number of unsubscriptions exceeded number of subscriptions.");
                return;
            }

            _studyOutput.UnsubscribeFromValue();
        }
    }
}
