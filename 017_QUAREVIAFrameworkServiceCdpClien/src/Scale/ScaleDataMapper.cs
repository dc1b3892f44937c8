using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;

namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
    /// <summary>
    /// Maps one scale info row to ScaleData. Column indexes come from ScaleParameter, whose names
    /// also form the default column list in the request, so both stay aligned.
    /// </summary>
    internal sealed class ScaleDataMapper : EquatableType, IDataMapper<ScaleData>
    {
        private readonly IPriceFormatter _priceFormatter;

        public ScaleDataMapper(IPriceFormatter priceFormatter)
        {
            _priceFormatter = priceFormatter;
        }

        public ScaleData Create(IDataRow dataRow)
        {
            short label = dataRow.AsInt16((int)ScaleParameter.LogicalLabel);
            string priceDisplaySpec = dataRow.AsString((int)ScaleParameter.PriceDisplaySpecString);
            string increment = dataRow.AsString((int)ScaleParameter.IncrementString);
            bool allowEditing = dataRow.AsBool((int)ScaleParameter.AllowEditing);
            int decimalPlaces = dataRow.AsInt32((int)ScaleParameter.DecimalPlaces);
            int numerator = dataRow.AsInt32((int)ScaleParameter.Numerator);
            bool step = dataRow.AsBool((int)ScaleParameter.Step);
            int denominator = dataRow.AsInt32((int)ScaleParameter.Denominator);
            decimal tickSize = dataRow.AsDecimal((int)ScaleParameter.TickSize);
            int subDenominator = dataRow.AsInt32((int)ScaleParameter.SubDenominator);
            int subIncrementPerIncrement = dataRow.AsInt32((int)ScaleParameter.SubIncrementPerIncrement);

            // The display and increment specs come back as JSON strings and are parsed into
            // specifications here.
            PriceDisplaySpecification tickPriceDisplaySpec = _priceFormatter.FromJson(priceDisplaySpec);
            PriceDisplaySpecification tickPriceIncrementSpec = _priceFormatter.FromJson(increment);

            // Constructor argument order differs from read order: subDenominator and
            // subIncrementPerIncrement come before denominator.
            return new ScaleData(label, tickPriceDisplaySpec, tickPriceIncrementSpec,
                allowEditing, decimalPlaces, numerator, step, subDenominator,
                subIncrementPerIncrement, denominator, tickSize);
        }

        /// <summary>
        /// No row maps to null, so consumers must check for null scale data.
        /// </summary>
        public ScaleData Empty
        {
            get { return null; }
        }
    }
}
