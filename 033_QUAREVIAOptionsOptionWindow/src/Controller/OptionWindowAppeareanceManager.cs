using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.UI.Controls.Types;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Has responsibility to apply either customized or uncustomized color schema that is used to show option values in time.
	/// </summary>
	internal sealed class OptionWindowAppeareanceManager
	{
		/// <summary>
		/// Cells whose data is not subscribed or invalid are painted with this fixed colour,
		/// regardless of any user preferences.
		/// </summary>
		private static readonly Color UNAVAILABLE_DATA_CELL_BACKCOLOR = Color.LightGray;

		/// <summary>
		/// Never null: the constructor and SetOptionPreferenceSettings both fall back to
		/// OptionPreferenceSettings.Empty.
		/// </summary>
		private OptionPreferenceSettings _optionPreferenceSettings;
		private readonly SystemWidePreferencesConsumer _systemWidePreferences;

		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowAppeareanceManager"/> class that is used to provide either customized or uncustomized color schema.
		/// </summary>
		/// <param name="systemWidePreferences"> provides system base wide color schema. </param>
		public OptionWindowAppeareanceManager(SystemWidePreferencesConsumer systemWidePreferences)
		{
			_systemWidePreferences = systemWidePreferences;
			_optionPreferenceSettings = OptionPreferenceSettings.Empty;
		}

		/// <summary>
		/// Gets actual color schema that is used to set option window control title background.
		/// </summary>
		/// <param name="requestState"> option value state. </param>
		/// <param name="optionPriceStatusData"> option price status that should be taken into account during choosing of the color schema. </param>
		/// <param name="isAtTheMoneyStrike"> Indicates whether either customized or uncustomized color schema is used. </param>
		/// <returns> option price actual title background color. </returns>
		public Color GetBackgroundColor(ValueRequestState requestState, OptionPriceStatusData optionPriceStatusData, bool isAtTheMoneyStrike)
		{
			// Unavailable data overrides everything else, including the at-the-money highlight.
			if (requestState == ValueRequestState.NotSubscribed ||
				requestState == ValueRequestState.Invalid)
				return UNAVAILABLE_DATA_CELL_BACKCOLOR;
			// The at-the-money colour wins over every status colour; an empty preference lets the
			// status colour through.
			Color background = isAtTheMoneyStrike ? _optionPreferenceSettings.AtTheMoneyColor : Color.Empty;
			return selectFirstNonEmptyColor(background, getOptionPriceStatusColors(optionPriceStatusData).BackColor);
		}

		/// <summary>
		/// Gets actual color schema that is used to set option window control title foreground.
		/// </summary>
		/// <param name="requestState"> option value state. </param>
		/// <param name="optionPriceStatusData"> option price status that should be taken into account during choosing of the color schema. </param>
		/// <returns> option price actual title foreground color. </returns>
		public Color GetForegroundColor(ValueRequestState requestState, OptionPriceStatusData optionPriceStatusData)
		{
			// Unavailable data returns Color.Empty so the grid keeps its default text colour.
			if (requestState == ValueRequestState.NotSubscribed ||
				requestState == ValueRequestState.Invalid)
				return Color.Empty;
			return getOptionPriceStatusColors(optionPriceStatusData).ForeColor;
		}

		/// <summary>
		/// Sets colors that specifies current option theoretical value preferences.
		/// </summary>
		/// <param name="optionPreferenceSettings"> option theoretical value preferences that controls data color schema. </param>
		public void SetOptionPreferenceSettings(OptionPreferenceSettings optionPreferenceSettings)
		{
			_optionPreferenceSettings = optionPreferenceSettings ?? OptionPreferenceSettings.Empty;
		}

		/// <summary>
		/// Priority order is fast market, yesterday, old, stale, then net change; the first
		/// non-empty colour per channel wins, so fore and back colours may come from different
		/// statuses.
		/// </summary>
		private BasicColors getOptionPriceStatusColors(OptionPriceStatusData optionPriceStatusData)
		{
			Color foreColor = Color.Empty;
			Color backColor = Color.Empty;
			if (optionPriceStatusData.IsFastMarket)
			{
				foreColor = selectFirstNonEmptyColor(foreColor, _systemWidePreferences.FastMktTextColor);
				backColor = selectFirstNonEmptyColor(backColor, _systemWidePreferences.FastMktBkColor);
			}
			if (optionPriceStatusData.IsYesterday)
			{
				foreColor = selectFirstNonEmptyColor(foreColor, _optionPreferenceSettings.YesterdayForeColor);
				backColor = selectFirstNonEmptyColor(backColor, _optionPreferenceSettings.YesterdayBackColor);
			}
			if (optionPriceStatusData.IsOld)
			{
				foreColor = selectFirstNonEmptyColor(foreColor, _optionPreferenceSettings.OldForeColor);
				backColor = selectFirstNonEmptyColor(backColor, _optionPreferenceSettings.OldBackColor);
			}
			if (optionPriceStatusData.IsStale)
			{
				foreColor = selectFirstNonEmptyColor(foreColor, _optionPreferenceSettings.StaleForeColor);
				backColor = selectFirstNonEmptyColor(backColor, _optionPreferenceSettings.StaleBackColor);
			}
			// Net change is the lowest-priority fallback and is only used when no status flag
			// supplied a colour.
			BasicColors netChangeColors = getNetChangeColors(optionPriceStatusData.NetChangeType);
			foreColor = selectFirstNonEmptyColor(foreColor, netChangeColors.ForeColor);
			backColor = selectFirstNonEmptyColor(backColor, netChangeColors.BackColor);
			return new BasicColors(backColor, foreColor);
		}

		/// <summary>
		/// Color.Empty acts as "not set", so a preference left empty falls through to the next
		/// candidate.
		/// </summary>
		private static Color selectFirstNonEmptyColor(Color color1, Color color2)
		{
			return !color1.IsEmpty ? color1 : color2;
		}

		private BasicColors getNetChangeColors(NetChangeType netChangeType)
		{
			return new BasicColors
			{
				ForeColor = getNetChangeColor(netChangeType,
											  _optionPreferenceSettings.IsForePriceColoringUsed,
											  _systemWidePreferences.NetChgPosTextColor,
											  _systemWidePreferences.NetChgNegTextColor,
											  _systemWidePreferences.NetChgZeroTextColor),
				BackColor = getNetChangeColor(netChangeType,
											  _optionPreferenceSettings.IsBackPriceColoringUsed,
											  _systemWidePreferences.NetChgPosBkColor,
											  _systemWidePreferences.NetChgNegBkColor,
											  _systemWidePreferences.NetChgZeroBkColor),
			};
		}

		/// <summary>
		/// Returns Color.Empty when coloring is switched off or the change type is unknown, which
		/// leaves the channel to lower layers.
		/// </summary>
		private Color getNetChangeColor(NetChangeType netChangeType, bool isPriceColoringUsed,
									   Color positiveColor, Color negativeColor, Color zeroColor)
		{
			if (!isPriceColoringUsed)
				return Color.Empty;
			switch (netChangeType)
			{
				case NetChangeType.Positive:
					return positiveColor;
				case NetChangeType.Negative:
					return negativeColor;
				case NetChangeType.Flat:
					return zeroColor;
				default:
					return Color.Empty;
			}
		}
	}
}
