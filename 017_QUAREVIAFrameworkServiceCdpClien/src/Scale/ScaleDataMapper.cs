/*
 * Reads one scale-info record into a ScaleData. Each column is taken by the integer value of a
 * ScaleParameter member, and two of the string columns are decoded as JSON price display
 * specifications through the injected formatter.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;

namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
    internal sealed class ScaleDataMapper : EquatableType, IDataMapper<ScaleData>
    {
        private readonly IPriceFormatter _priceFormatter;

        public ScaleDataMapper(IPriceFormatter priceFormatter)
        {
            _priceFormatter = priceFormatter;
        }

        public ScaleData Create(IDataRow dataRow)
        {
            // The indexes line up with the response because ScaleQuery requests columns in
            // Enum.GetNames order, which is sorted by underlying value. This holds when each
            // member's value equals its position in that list.
            short label = dataRow.AsInt16((int)ScaleParameter.Scale);
            string priceDisplaySpec = dataRow.AsString((int)ScaleParameter.PriceDisplaySpec);
            string increment = dataRow.AsString((int)ScaleParameter.AdaptivePriceDisplaySpec);
            bool allowEditing = dataRow.AsBool((int)ScaleParameter.HasAdjustedPriceScale);
            int decimalPlaces = dataRow.AsInt32((int)ScaleParameter.YieldResolution);
            int numerator = dataRow.AsInt32((int)ScaleParameter.ExpressionInfoClass);
            bool step = dataRow.AsBool((int)ScaleParameter.IsVolumeFormatting);
            int denominator = dataRow.AsInt32((int)ScaleParameter.FractionalVolumeDisplayScale);
            decimal tickSize = dataRow.AsDecimal((int)ScaleParameter.FractionalVolumeMinSize);
            int subDenominator = dataRow.AsInt32((int)ScaleParameter.VolumeExtraResolution);
            int subIncrementPerIncrement = dataRow.AsInt32((int)ScaleParameter.VolumeExtraResolutionForHighPrecision);

            // Both JSON strings are parsed on every record, and nothing here catches exceptions
            // from the reads or from FromJson.
            PriceDisplaySpecification tickPriceDisplaySpec = _priceFormatter.FromJson(priceDisplaySpec);
            PriceDisplaySpecification tickPriceIncrementSpec = _priceFormatter.FromJson(increment);

            // denominator and tickSize are passed last, after subDenominator and
            // subIncrementPerIncrement, not in the order they were read.
            return new ScaleData(label, tickPriceDisplaySpec, tickPriceIncrementSpec,
                allowEditing, decimalPlaces, numerator, step, subDenominator,
                subIncrementPerIncrement, denominator, tickSize);
        }

        public ScaleData Empty
        {
            // Empty is null, so a caller asking for an empty value gets no ScaleData object at
            // all.
            get { return null; }
        }
    }
}
