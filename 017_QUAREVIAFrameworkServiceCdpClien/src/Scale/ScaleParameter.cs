/*
 * Keys that name scale and formatting settings for price, yield and volume display.
 */
namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
	internal enum ScaleParameter
	{
		Scale,
		PriceDisplaySpec,
		AdaptivePriceDisplaySpec,
		HasAdjustedPriceScale,
		YieldResolution,
		ExpressionInfoClass,
		IsPriceFormatting,
		IsVolumeFormatting,
		FractionalVolumeDisplayScale,
		FractionalVolumeMinSize,
		VolumeExtraResolution,
		VolumeExtraResolutionForHighPrecision
	}
}
