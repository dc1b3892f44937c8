using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>
	/// Text form of a scale mode, as it follows the "Scale" keyword of a provider query.
	/// </summary>
	public sealed partial class ScaleMode
	{
		/// <summary>
		/// Mask of the low bits of <see cref="ScaleStringFormat"/>, which hold one of the exclusive
		/// formats (FormatBate, FormatFraction, FormatQss); the higher bits are independent flags.
		/// </summary>
		private const int FORMAT_CHOICE_MASK = 0x3;

		/// <summary>
		/// Builds the text from the price scale and the string format: the scale name, then the
		/// format and each set flag, separated by spaces, e.g. "Minimal Cdp
		/// ExcludeExchangeSpecificPriceFormatting". No scale and no format give the empty text of
		/// the default scale mode.
		/// </summary>
		private string createScaleMode()
		{
			var parts = new List<string>();
			if (_priceScale != PriceScale.None)
			{
				parts.Add(_priceScale.ToString());
			}

			int format = (int)_scaleStringFormat;
			int formatChoice = format & FORMAT_CHOICE_MASK;
			if (formatChoice != 0)
			{
				parts.Add(((ScaleStringFormat)formatChoice).ToString());
			}

			for (int flag = FORMAT_CHOICE_MASK + 1; flag > 0 && flag <= format; flag <<= 1)
			{
				if ((format & flag) != 0)
				{
					parts.Add(((ScaleStringFormat)flag).ToString());
				}
			}

			return string.Join(" ", parts.ToArray());
		}
	}
}
