/*
 * Reads label values as nullable doubles. When the row has no text, it formats them with a fixed
 * number of decimals chosen by the label class.
 */
using System.Globalization;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.LabelComponents.LabelDataMappers
{
    public sealed class LabelDoubleDataMapper : LabelDataMapperBase<double>
    {
        public LabelDoubleDataMapper(LabelClass labelClass, bool isValueFormatted)
            : base(labelClass, isValueFormatted)
        {
        }

        protected override double? GetValue(IDataRow dataRow, int index)
        {
            return dataRow.AsNullableDouble(index);
        }

        protected override string FormatValue(double value)
        {
            string format = string.Empty;
            // Volumes and open interest get no decimals, price and net change one, None and
            // DateTime two, and the spread and margin classes three; e.g. 1234.567 gives "1235",
            // "1234.6", "1234.57" or "1234.567".
            switch (LabelClass)
            {
                case LabelClass.VolumeFinal:
                case LabelClass.OpenInterest:
                case LabelClass.VolumeTotalFiveMin:
                case LabelClass.VolumeTotal:
                    format = "F0";
                    break;

                case LabelClass.Price:
                case LabelClass.NetChange:
                    format = "F1";
                    break;

                case LabelClass.None:
                case LabelClass.DateTime:
                    format = "F2";
                    break;

                case LabelClass.Spread:
                case LabelClass.SpreadRatio:
                case LabelClass.SpreadInDays:
                case LabelClass.MarginVariation:
                    format = "F3";
                    break;

                // For any other class, once Verify returns, the empty format string makes ToString
                // use the general format.
                default:
                    QUAREVIAUtils.Verify(false, "Unexpected class of non-formattable label: {0}", LabelClass);
                    break;
            }

            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
