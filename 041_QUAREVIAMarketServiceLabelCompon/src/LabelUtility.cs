/*
 * Builds label outputs and label specifications. CreateLabelOutput picks a LabelOutput flavour and
 * a data mapper from a LabelSpecification. That specification comes either from
 * CreateLabelSpecification, which derives it from provider LabelData, or from
 * DeserializeLegacyLabelSpecification, which reads it from an old archive.
 * ConvertCdpOptionPriceStatus decodes a CDP option price status bit set into OptionPriceStatusData
 * with isFlagSet. The methods share no state.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using QUAREVIA.Market.Service.LabelComponents.LabelDataMappers;
using QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data.Output;

namespace QUAREVIA.Market.Service.LabelComponents
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Has more understandable methods order")]
    public static class LabelUtility
    {
        //
        // methods
        //
        public static ISubscribableValueOutput CreateLabelOutput(
            ILabelProvider labelProvider, IScaleProvider scaleProvider, ITimeZoneManager timeZoneManager, Guid optionContextId,
            string symbol, string cdpLabelTypeId, LabelSpecification labelSpecification)
        {
            // Trade quantity is checked before the output type, so it always gets a double output
            // whose text arrives with the row, whatever Type says.
            if (labelSpecification.Class == LabelClass.TradeQuantity)
                return new LabelOutput<double>(
                    labelProvider, cdpLabelTypeId, symbol, optionContextId,
                    new LabelDoubleDataMapper(labelSpecification.Class, isValueFormatted: true));

            // Stays null if the default branch's Verify returns.
            ISubscribableValueOutput output = null;
            switch (labelSpecification.Type)
            {
                // For bool, double, int and long outputs, IsPriceFormattingPossible decides
                // whether rows bring their own text; when it is false, the mapper formats the
                // value itself.
                case LabelOutputType.Bool:
                    output = new LabelOutput<bool>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelBooleanDataMapper(labelSpecification.Class, labelSpecification.IsPriceFormattingPossible));
                    break;

                case LabelOutputType.DateTime:
                    {
                        // One formatter instance serves both the mapper, for the initial text, and
                        // DateTimeLabelOutput, for formatting again after time zone changes, so
                        // both use the same pattern.
                        DateTimeFormatter formatter = new DateTimeFormatter(timeZoneManager, labelSpecification.Class);

                        output = new DateTimeLabelOutput(
                            labelProvider, cdpLabelTypeId, symbol, optionContextId,
                            new LabelDateTimeDataMapper(labelSpecification.Class, isValueFormatted: false, dateTimeFormatter: formatter),
                            formatter,
                            timeZoneManager);
                    }
                    break;

                // TimeSpan and date-time mappers always format locally, with isValueFormatted
                // false.
                case LabelOutputType.TimeSpan:
                    output = new LabelOutput<TimeSpan>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelTimeSpanDataMapper(labelSpecification.Class, isValueFormatted: false));
                    break;

                case LabelOutputType.Double:
                    output = new LabelOutput<double>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelDoubleDataMapper(labelSpecification.Class, labelSpecification.IsPriceFormattingPossible));
                    break;

                case LabelOutputType.Int:
                    output = new LabelOutput<int>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelIntegerDataMapper(labelSpecification.Class, labelSpecification.IsPriceFormattingPossible));
                    break;

                case LabelOutputType.String:
                    output = new LabelOutput<string>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelStringDataMapper());
                    break;

                // Decimal outputs take the volume formatting flag instead of the price flag.
                case LabelOutputType.Decimal:
                    output = new LabelOutput<decimal>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelDecimalDataMapper(labelSpecification.Class, labelSpecification.IsVolumeFormattingPossible));
                    break;

                case LabelOutputType.Int64:
                    output = new LabelOutput<long>(
                        labelProvider, cdpLabelTypeId, symbol, optionContextId,
                        new LabelLongDataMapper(labelSpecification.Class, labelSpecification.IsPriceFormattingPossible));
                    break;

                // Grouped trade volume uses its own output with the scale provider and receives
                // neither the option context nor the label identifier.
                case LabelOutputType.GroupedTradeVolume:
                    output = new GroupedTradeVolumeOutput(labelProvider, scaleProvider, symbol);
                    break;

                // Reached for Undefined, which CreateLabelSpecification assigns to Variant data
                // and the legacy path assigns to every specification.
                default:
                    QUAREVIAUtils.Verify(false, "Invalid label data type: {0}", labelSpecification.Type);
                    break;
            }

            return output;
        }

        /// <summary>
        /// Maps the provider's data type onto an output type and copies the names, flags and class
        /// unchanged.
        /// </summary>
        public static LabelSpecification CreateLabelSpecification(LabelData labelData)
        {
            // Stays Undefined for Variant data and, once Verify returns, for unknown types.
            LabelOutputType labelType = LabelOutputType.Undefined;
            switch (labelData.Type)
            {
                case LabelDataType.Bool:
                    labelType = LabelOutputType.Bool;
                    break;

                // All narrow integer types collapse to an int output.
                case LabelDataType.Byte:
                case LabelDataType.Int16:
                case LabelDataType.Int32:
                    labelType = LabelOutputType.Int;
                    break;

                case LabelDataType.Float:
                case LabelDataType.Double:
                    // Floating-point data of class TimeSpan becomes a TimeSpan output; all other
                    // floating-point data becomes double.
                    labelType = labelData.Class == LabelClass.TimeSpan
                                ? LabelOutputType.TimeSpan
                                : LabelOutputType.Double;
                    break;

                case LabelDataType.String:
                    labelType = LabelOutputType.String;
                    break;

                case LabelDataType.Variant:
                    labelType = LabelOutputType.Undefined;
                    break;

                // Time data always yields a DateTime output, whose formatter accepts only the
                // Date, ExchOffsetDateTime and ExchOffsetTime classes.
                case LabelDataType.Time:
                    labelType = LabelOutputType.DateTime;
                    break;

                case LabelDataType.FixedPoint:
                    labelType = LabelOutputType.Decimal;
                    break;

                case LabelDataType.Long:
                    labelType = LabelOutputType.Int64;
                    break;

                case LabelDataType.GroupedVolume:
                    labelType = LabelOutputType.GroupedTradeVolume;
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Invalid label type: {0}.", labelData.Type);
                    break;
            }

            // Price alert support is always false for specifications built here.
            return new LabelSpecification(
                labelData.LabelName, labelData.FullName, labelData.ShortName,
                labelData.Description, labelType,
                labelData.IsFastMarketIndicationNeeded, labelData.IsNewHighIndicationNeeded, labelData.IsNewLowIndicationNeeded,
                labelData.IsPriceFormattingPossible, false, labelData.Class, labelData.IsVolumeFormattingPossible);
        }

        public static OptionPriceStatusData ConvertCdpOptionPriceStatus(int? optionPriceStatus)
        {
            // A null status returns the shared Empty instance rather than a new object.
            if (!optionPriceStatus.HasValue)
                return OptionPriceStatusData.Empty;

            // Net change flags are tested in the order up, down, even, so when several are set the
            // first wins; e.g. NetUp and NetDown together give Positive.
            NetChangeType netChangeType = isFlagSet(optionPriceStatus.Value, OptionPriceStatus.NetUp)
                                          ? NetChangeType.Positive
                                          : isFlagSet(optionPriceStatus.Value, OptionPriceStatus.NetDown)
                                            ? NetChangeType.Negative
                                            : isFlagSet(optionPriceStatus.Value, OptionPriceStatus.NetEven)
                                              ? NetChangeType.Flat
                                              : NetChangeType.None;
            bool isOld = isFlagSet(optionPriceStatus.Value, OptionPriceStatus.Old);
            bool isStale = isFlagSet(optionPriceStatus.Value, OptionPriceStatus.Stale);
            bool isYesterday = isFlagSet(optionPriceStatus.Value, OptionPriceStatus.Yesterday);
            bool isFastMarket = isFlagSet(optionPriceStatus.Value, OptionPriceStatus.FastMarket);
            return new OptionPriceStatusData(netChangeType, isOld, isStale, isYesterday, isFastMarket);
        }

        public static LabelSpecification DeserializeLegacyLabelSpecification(IBitReader archive)
        {
            // The first byte selects the layout; version 1 is version 0 followed by a description
            // string.
            byte serializationVersion = archive.ReadByte();
            switch (serializationVersion)
            {
                case 0:
                    return deserializeVersion0(archive);

                case 1:
                    return deserializeVersion1(archive);

                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, typeof(LabelSpecification));
                    break;
            }

            // Fallback when Verify returns for an unknown version: a specification with empty
            // names and Undefined type.
            return new LabelSpecification(string.Empty, string.Empty, string.Empty, string.Empty);
        }

        private static LabelSpecification deserializeVersion0(IBitReader archive)
        {
            // Reads must follow the archived order exactly, and only the three names are kept.
            string name = archive.ReadString();
            string fullName = archive.ReadString();
            string shortName = archive.ReadString();
            ArchiveUtils.ReadInt32(archive);                // read LabelDataType from archive
            // Five boolean flags are read and discarded, which keeps the reader positioned for the
            // label class and any description that follows.
            archive.ReadBool();
            archive.ReadBool();
            archive.ReadBool();
            archive.ReadBool();
            archive.ReadBool();
            ArchiveUtils.ReadInt32(archive);                // read LabelClass from archive
            // Type, flags and class are not restored, so the result has Undefined type and class
            // None.
            return new LabelSpecification(name, fullName, shortName, string.Empty);
        }

        private static LabelSpecification deserializeVersion1(IBitReader archive)
        {
            LabelSpecification result = deserializeVersion0(archive);
            // The specification is rebuilt because LabelSpecification is immutable; only the
            // description is added to the version 0 names.
            string description = archive.ReadString();
            return new LabelSpecification(result.Name, result.FullName, result.ShortName, description);
        }

        private static bool isFlagSet(int optionPriceStatus, OptionPriceStatus flag)
        {
            int intFlag = (int)flag;
            // Every bit of the flag must be set; e.g. status 0b0100 tested against flag 0b0110
            // masks to 0b0100 and gives false.
            return (optionPriceStatus & intFlag) == intFlag;
        }
    }
}
