/*
 * Produces the named parts of a native strategy symbol from one SNCData. The full symbol is the
 * underlying commodity, strategy code and number, followed by month and year. Other nodes return
 * single parts or sub-combinations of it, built with the two StringBuilder helpers.
 */
using System.Text;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription
{
    internal class StrategiesNamingConvention : IStrategiesNamingConvention
    {
        public StrategiesNamingConvention(SNCData data)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
            _data = data;
        }

        /// <summary>
        /// Take commodity "ABC", code "S", number 3, month "H" and year "5". Contract gives
        /// "ABCS3H5", StrategyCommodity gives "ABCS3", NearestMonthSuffix gives "H5" and
        /// StrategySuffix gives "S3H5". A node not listed returns null.
        /// </summary>
        public string GetNode(SNCNode node)
        {
            switch (node)
            {
                case SNCNode.Contract:
                // The native strategy symbol, as the spread matrix names a native spread.
                case SNCNode.SncWithDollarsAndCoins:
                case SNCNode.FullSncWithDollarsAndCoins:
                    StringBuilder buffer = appendStrategyCommodity(new StringBuilder());
                    return appendNearestMonthSuffix(buffer).ToString();
                case SNCNode.Month:
                    return _data.MonthAsText;
                case SNCNode.NearestMonthSuffix:
                    return appendNearestMonthSuffix(new StringBuilder()).ToString();
                case SNCNode.StrategyCommodity:
                    return appendStrategyCommodity(new StringBuilder()).ToString();
                case SNCNode.StrategyType:
                    return _data.StrategyType;
                case SNCNode.UnderlyingCommodity:
                    return _data.UnderlyingCommodity;
                case SNCNode.Year:
                    return _data.YearAsText;
                case SNCNode.StrategyNumber:
                    return _data.StrategyNumber.ToString();
                case SNCNode.StrategySuffix:
                    return _data.StrategyType + _data.StrategyNumber.ToString() + _data.MonthAsText + _data.YearAsText;
            }

            return null;
        }

        private StringBuilder appendStrategyCommodity(StringBuilder buffer)
        {
            // StrategyNumber is formatted without padding, so 3 gives "3", not "03".
            return buffer.AppendFormat("{0}{1}{2}", _data.UnderlyingCommodity, _data.StrategyType, _data.StrategyNumber);
        }

        private StringBuilder appendNearestMonthSuffix(StringBuilder buffer)
        {
            // Shared by the full-symbol nodes and NearestMonthSuffix, so both use the same
            // month-then-year order.
            return buffer.AppendFormat("{0}{1}", _data.MonthAsText, _data.YearAsText);
        }

        private readonly SNCData _data;
    }
}
