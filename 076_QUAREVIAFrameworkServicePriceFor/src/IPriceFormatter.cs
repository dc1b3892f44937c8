/*
 * Declares the contract for turning price and volume numbers into display strings and back, and
 * for converting a PriceDisplaySpecification to and from JSON text. Each format call gets either
 * separate scale, display specification and classification arguments, or one FormatInfoParams
 * value that holds them all.
 */
namespace QUAREVIA.Framework.Service.PriceFormattingContract
{
    public interface IPriceFormatter
    {
        string Format(
            double priceValue, 
            short scale, 
            PriceDisplaySpecification priceDisplaySpecification, 
            int expressionInfoClass);

        /// <summary>
        /// The FormatInfoParams argument bundles the classification, scale and display
        /// specification that the first overload takes separately.
        /// </summary>
        string Format(double priceValue, FormatInfoParams parameters);

        string FormatVolume(double value, FormatInfoParams parameters);

        string FormatVolume(decimal value, FormatInfoParams parameters);

        string FormatVolumeHiPrecision(decimal value, FormatInfoParams parameters);

        string FormatToPlainText(double priceValue, short scale, PriceDisplaySpecification priceDisplaySpecification, int expressionInfoClass);

        PriceDisplaySpecification FromJson(string jsonPriceDisplaySpecification);

        /// <summary>
        /// Takes the same scale, specification and classification as Format, and returns a bool
        /// with the parsed number in priceValue.
        /// </summary>
        bool Unformat(string priceString, short scale, PriceDisplaySpecification priceDisplaySpecification, int expressionInfoClass, out double priceValue);

        bool UnformatFromPlainText(string priceString, out double priceValue);

        string ToJson(PriceDisplaySpecification priceDisplaySpecification);
    }
}
