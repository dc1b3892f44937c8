/*
 * Formats doubles as invariant-culture currency text with no currency symbol, setting the digit
 * count on one shared format object before every call.
 */
using System.Globalization;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    internal static class CurrencyFormatter
    {
        static CurrencyFormatter()
        {
            _formatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _formatInfo.CurrencySymbol = string.Empty;
        }

        public static string Format(double value, int? decimalDigits)
        {
            // A null count falls back to the invariant default of 2; -1234.5 with 2 digits gives
            // (1,234.50).
            _formatInfo.CurrencyDecimalDigits = decimalDigits ?? CultureInfo.InvariantCulture.NumberFormat.CurrencyDecimalDigits;
            return value.ToString("C", _formatInfo);
        }

        private static NumberFormatInfo _formatInfo;
    }
}
