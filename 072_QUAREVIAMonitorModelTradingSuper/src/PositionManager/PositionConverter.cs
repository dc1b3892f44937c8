/*
 * Builds the display text for a position: a side prefix, the volume as formatted by the caller's
 * order-size formatter, and optionally the average price through a shared price formatter. The
 * numeric part of the output is the raw quantity. Text is assembled in one buffer that each call
 * clears first, so one instance must not build two texts at once.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using static QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using System.Text;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    internal sealed class PositionConverter
    {
        // ReSharper disable MemberHidesStaticFromOuterClass
        private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();
        // ReSharper restore MemberHidesStaticFromOuterClass
        private readonly StringBuilder _stringBuffer = new StringBuilder();

        private const string COMBINED_NET_POSITION_SIGN = "N: ";
        private const string LONG_POSITION_SIGN = "L ";
        private const string SHORT_POSITION_SIGN = "S ";
        private const char QUANTITY_INCLUDES_MANUAL_FILLS_SIGN = 'm';
        private const char QUANTITY_HAS_FRACTIONAL_PART = '+';
        private const string AVERAGE_PRICE_SEPARATOR = " @ ";
        private const int MAX_VALUE_LENGTH = 5;

        public OutputData<decimal> Create(PositionData positionData, ScaleData scaleData, 
            bool showAveragePrice, SymbolId symbolId, IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            VerifyArgumentNotNull(positionData, nameof(positionData));
            // The empty position yields null rather than an output with empty text.
            if (PositionData.Empty.Equals(positionData))
            {
                return null;
            }

            string formattedPosition = createFormattedPosition(positionData, scaleData, showAveragePrice, symbolId, orderSizeAndPositionFormatter);
            return new OutputData<decimal>(positionData.Quantity, formattedPosition);
        }

        private string createFormattedPosition(PositionData positionData, ScaleData scaleData, bool showAveragePrice, SymbolId symbolId, IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
        {
            _stringBuffer.Length = 0;

            //! ZERO position-  just return - removed the "Order size" value 
            if (positionData.Quantity == 0m)
            {
                return string.Empty;
            }

            // For example, a combined position of -3 starts "N: S ", and a plain position of 4
            // starts "L ".
            appendQuantityPrefix(positionData.Quantity, positionData.IsCombinedPosition);

            _stringBuffer.Append(orderSizeAndPositionFormatter.FormatPositionVolume(symbolId, positionData.Quantity));

            // Without the average price the text ends after the volume.
            if (!showAveragePrice)
            {
                return _stringBuffer.ToString();
            }

            appendAveragePriceSeparator();
            
            // A missing average price still gets the separator, followed by the invalid-value
            // text.
            if (positionData.AveragePrice.HasValue)
            {
                appendAveragePrice(positionData.AveragePrice.Value, scaleData);
            }
            else
            {
                _stringBuffer.Append(Resource.InvalidValueText);
            }

            return _stringBuffer.ToString();
        }
        
        private void appendAveragePriceSeparator()
        {
            _stringBuffer.Append(AVERAGE_PRICE_SEPARATOR);
        }

        private void appendAveragePrice(double averagePrice, ScaleData scaleData)
        {
            // Scale, display specification and expression info all come from the symbol's scale
            // data.
            string priceString = _priceFormatter.Format(averagePrice, scaleData.Scale, scaleData.PriceDisplaySpecification, scaleData.ExpressionInfoClass);
            _stringBuffer.Append(priceString);
        }

        private void appendQuantityPrefix(decimal quantity, bool isCombinedPosition)
        {
            if (isCombinedPosition)
            {
                _stringBuffer.Append(COMBINED_NET_POSITION_SIGN);
            }
            // Only nonzero quantities reach here, so anything not above zero is short.
            _stringBuffer.Append(quantity > 0 ? LONG_POSITION_SIGN : SHORT_POSITION_SIGN);
        }
    }
}
