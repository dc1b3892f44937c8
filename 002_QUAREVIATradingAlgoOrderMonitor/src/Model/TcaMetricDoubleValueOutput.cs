/*
 * TCA metric output for nullable doubles that formats the value with a fixed number of decimal
 * places in the invariant culture and shows an empty string when there is no value.
 */
using System.Globalization;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class TcaMetricDoubleValueOutput : TcaMetricValueOutput<double?>
    {
        private readonly string _format;

        public TcaMetricDoubleValueOutput(ITcaMetricValueProvider provider, IOrderState orderState, string metricName,
            bool isSubscriptionAllowed, uint numberOfDecimalDigits) : base(provider, orderState, metricName, isSubscriptionAllowed)
        {
            // Example: numberOfDecimalDigits 2 gives "F2", so 3.14159 is shown as "3.14".
            _format = string.Format("F{0}", numberOfDecimalDigits);
        }

        protected override string GetFormattedValue(IOrderState orderState)
        {
            double? value = GetValue();
            // The invariant culture keeps the decimal separator a dot whatever the user's locale.
            return value == null ? string.Empty : value.Value.ToString(_format, CultureInfo.InvariantCulture);
        }
    }
}
