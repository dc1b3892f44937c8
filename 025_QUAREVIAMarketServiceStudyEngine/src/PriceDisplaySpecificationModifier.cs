using AutomationLib;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Passes a scale's price display formats through the hosted curve output so that the curve can
	/// adjust them for that output.
	/// </summary>
	internal sealed class PriceDisplaySpecificationModifier
	{
		private readonly IPriceFormatter _priceFormatter;
		private readonly ICQGCurve _quareviaCurve;
		private readonly int _outputIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="PriceDisplaySpecificationModifier"/> class.
		/// </summary>
		/// <param name="priceFormatter">The price formatter.</param>
		/// <param name="quareviaCurve">The QUAREVIA curve.</param>
		/// <param name="outputIndex">The output index.</param>
		public PriceDisplaySpecificationModifier(IPriceFormatter priceFormatter, ICQGCurve quareviaCurve, int outputIndex)
		{
			_priceFormatter = priceFormatter;
			_quareviaCurve = quareviaCurve;
			_outputIndex = outputIndex;
		} // end constructor

		/// <summary>
		/// Modifies the price display specification in the specified scale data.
		/// </summary>
		/// <param name="scaleData">The scale data.</param>
		/// <returns>Modified scale data</returns>
		public ScaleData Modify(ScaleData scaleData)
		{
			if (scaleData == null)
				return null;

			var priceDisplaySpecification = scaleData.PriceDisplaySpecification;
			var priceDisplaySpecificationJson = _priceFormatter.ToJson(priceDisplaySpecification);
			// The plain and adaptive specifications go through the same JSON round trip, one after
			// the other, with the same scale and adjusted-scale flag.
			var jsonInfo = _quareviaCurve.ModifyOutputInfoScale(_outputIndex,
				scaleData.Scale, priceDisplaySpecificationJson, AOUtils.HasAdjustedPriceScale(scaleData));
			priceDisplaySpecification = _priceFormatter.FromJson(jsonInfo);

			var adaptivePriceDisplaySpecification = scaleData.AdaptivePriceDisplaySpecification;
			var adaptivePriceDisplaySpecificationJson = _priceFormatter.ToJson(adaptivePriceDisplaySpecification);
			jsonInfo = _quareviaCurve.ModifyOutputInfoScale(_outputIndex,
				scaleData.Scale, adaptivePriceDisplaySpecificationJson, AOUtils.HasAdjustedPriceScale(scaleData));
			adaptivePriceDisplaySpecification = _priceFormatter.FromJson(jsonInfo);

			// Every field except the two display specifications is copied unchanged from the
			// input.
			var result = new ScaleData(scaleData.Scale,
				priceDisplaySpecification,
				adaptivePriceDisplaySpecification,
				scaleData.HasAdjustedPriceScale,
				scaleData.YieldResolution,
				scaleData.ExpressionInfoClass,
				scaleData.IsVolume,
				scaleData.ExtraResolution,
				scaleData.ExtraResolutionForHighPrecision,
				scaleData.VolumeDisplay,
				scaleData.VolumeDeltaMinSize);
			return result;
		} // end method
	} // end class
} // end namespace
