using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Service.CdpClientContract.Scale
{
	/// <summary>
	/// A set of information related to data which has a price as a consequence,
	/// for example, the last price, bid, ask, high, low, total volume (for BMP-contracts);
	/// intraday bar information, tick info, daily or intraday snapshot.
	/// </summary>
	public sealed class ScaleData
	{
		/// <summary>Default price expression info class.</summary>
		private const int INFO_CLASS_PRICE = 4;

		/// <summary>Initializes the new instance of the <see cref="ScaleData"/> class.</summary>
		/// <param name="scale">The symbol's scale mode.</param>
		/// <param name="priceDisplaySpecification">See <see cref="PriceDisplaySpecification"/> for details.</param>
		/// <param name="hasAdjustedPriceScale">Has adjusted price scale.</param>
		public ScaleData(short scale, PriceDisplaySpecification priceDisplaySpecification, bool hasAdjustedPriceScale)
			: this(
				scale, priceDisplaySpecification, priceDisplaySpecification, hasAdjustedPriceScale, 0, INFO_CLASS_PRICE,
				false, 0, 0, 0, 0m)
		{
		}


		/// <summary>Initializes the new instance of the <see cref="ScaleData"/> class.</summary>
		/// <param name="scale">The symbol's scale mode.</param>
		/// <param name="priceDisplaySpecification">See <see cref="PriceDisplaySpecification"/> for details.</param>
		/// <param name="adaptivePriceDisplaySpecification">See <see cref="PriceDisplaySpecification"/> for details.</param>
		/// <param name="hasAdjustedPriceScale">Has adjusted price scale.</param>
		/// <param name="yieldResolution">Specifies the number of tick decimals used by highly accurate services such as the QUAREVIASummary service.</param>
		/// <param name="expressionInfoClass">Price expression class specifies the price format used by services such as Quotes service.</param>
		/// <param name="isVolume">Has volume scal.</param>
		/// <param name="extraResolution">Specify how the quote data values should be rounded for the HoC interpretation (used by TB).</param>
		/// <param name="extraResolutionForHighPrecision">Specify how the quote data values should be rounded for the HoC interpretation (used by TB).</param>
		/// <param name="volumeDisplay">Volume display flag.</param>
		/// <param name="volumeDeltaMinSize">Minimal size of the volume step</param>
		public ScaleData(short scale, PriceDisplaySpecification priceDisplaySpecification,
			PriceDisplaySpecification adaptivePriceDisplaySpecification, bool hasAdjustedPriceScale,
			int yieldResolution, int expressionInfoClass, bool isVolume,
			int extraResolution, int extraResolutionForHighPrecision, int volumeDisplay, decimal volumeDeltaMinSize)
		{
			// Every argument is stored unchecked. The three-argument constructor arrives here with
			// the precise specification reused as the adaptive one, INFO_CLASS_PRICE as the
			// expression class, IsVolume false, and zero for yield resolution, both extra
			// resolutions, volume display and volume step.
			Scale = scale;
			PriceDisplaySpecification = priceDisplaySpecification;
			AdaptivePriceDisplaySpecification = adaptivePriceDisplaySpecification;
			HasAdjustedPriceScale = hasAdjustedPriceScale;
			YieldResolution = yieldResolution;
			ExpressionInfoClass = expressionInfoClass;
			IsVolume = isVolume;
			ExtraResolution = extraResolution;
			ExtraResolutionForHighPrecision = extraResolutionForHighPrecision;
			VolumeDisplay = volumeDisplay;
			VolumeDeltaMinSize = volumeDeltaMinSize;
		}


		/// <summary>
		/// The symbol's scale mode.
		/// </summary>
		public short Scale { get; private set; }


		/// <summary>
		/// Gets the precise scaling design used to display actual prices and bmp-values when possible.
		/// </summary>
		/// <value>The precise price scaling design used to display actual prices and bmp-values when possible.</value>
		public PriceDisplaySpecification PriceDisplaySpecification { get; private set; }


		/// <summary>
		/// Gets the adaptive scaling design used to display actual prices and bmp-values when possible.
		/// </summary>
		/// <value>The precise price scaling design used to display actual prices and bmp-values when possible.</value>
		public PriceDisplaySpecification AdaptivePriceDisplaySpecification { get; private set; }


		/// <summary>
		/// Indicates if the <see cref="PriceDisplaySpecification"/> is adjusted to historical scales that might have been used before integer scale
		/// was introduced for this instrument mode.
		/// </summary>
		/// <value>Indicates if the <see cref="PriceDisplaySpecification"/> is adjusted to historical scales that might have been used before integer scale
		/// was introduced for this instrument mode.
		/// </value>
		public bool HasAdjustedPriceScale { get; private set; }

		/// <summary>
		/// Gets the yield resolution.
		/// </summary>
		/// <value>The yield resolution.</value>
		public int YieldResolution { get; private set; }

		/// <summary>
		/// Gets the expression info class.
		/// </summary>
		/// <value>The expression info class.</value>
		public int ExpressionInfoClass { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is volume.
		/// </summary>
		/// <value><c>true</c> if this instance is volume; otherwise, <c>false</c>.</value>
		public bool IsVolume { get; private set; }

		/// <summary>
		/// Gets the extra resolution.
		/// </summary>
		/// <value>The extra resolution.</value>
		public int ExtraResolution { get; private set; }

		/// <summary>
		/// Gets the extra resolution for high precision.
		/// </summary>
		/// <value>The extra resolution for high precision.</value>
		public int ExtraResolutionForHighPrecision { get; private set; }

		/// <summary>
		/// Gets the volume display.
		/// </summary>
		/// <value>The volume display.</value>
		public int VolumeDisplay { get; private set; }

		/// <summary>
		/// Gets the minimal size of the volume step.
		/// </summary>
		/// <value>The minimal size of the volume step.</value>
		public decimal VolumeDeltaMinSize { get; private set; }


		/// <summary>
		/// Implementation of <see cref="Object.Equals(object)"/>. See base method's info.
		/// </summary>
		/// <param name="obj">obj</param>
		/// <returns>If the species object is equal to the current object</returns>
		public override bool Equals(object obj)
		{
			// A null or a value of another type is never equal. The class is sealed, so no
			// subclass instance can reach the field comparison.
			ScaleData data = obj as ScaleData;

			if (data == null)
				return false;

			// Every field takes part, the same set that GetHashCode chains, so equal instances
			// hash alike. VolumeDeltaMinSize uses decimal ==, which treats 1.0m and 1.00m as
			// equal, and decimal hashing agrees with that.
			return Scale == data.Scale &&
			       PriceDisplaySpecification.Equals(data.PriceDisplaySpecification) &&
			       AdaptivePriceDisplaySpecification.Equals(data.AdaptivePriceDisplaySpecification) &&
			       HasAdjustedPriceScale == data.HasAdjustedPriceScale &&
			       YieldResolution == data.YieldResolution &&
			       ExpressionInfoClass == data.ExpressionInfoClass &&
			       IsVolume == data.IsVolume &&
			       ExtraResolution == data.ExtraResolution &&
			       ExtraResolutionForHighPrecision == data.ExtraResolutionForHighPrecision &&
			       VolumeDisplay == data.VolumeDisplay &&
			       VolumeDeltaMinSize == data.VolumeDeltaMinSize;
		}

		/// <summary>
		/// Implementation of <see cref="Object.GetHashCode()"/>. See base method's info.
		/// </summary>
		public override int GetHashCode()
		{
			// Folds the same eleven fields as Equals, starting from SEED with Scale and ending
			// with VolumeDeltaMinSize. Adding a field to Equals without adding it here, or the
			// reverse, breaks hashing in dictionaries and sets.
			return
				HashCodeUtility.hash(
					HashCodeUtility.hash(
						HashCodeUtility.hash(
							HashCodeUtility.hash(
								HashCodeUtility.hash(
									HashCodeUtility.hash(
										HashCodeUtility.hash(
											HashCodeUtility.hash(
												HashCodeUtility.hash(
													HashCodeUtility.hash(
														HashCodeUtility.hash(HashCodeUtility.SEED, Scale),
														PriceDisplaySpecification), AdaptivePriceDisplaySpecification),
												HasAdjustedPriceScale), YieldResolution), ExpressionInfoClass), IsVolume),
									ExtraResolution), ExtraResolutionForHighPrecision), VolumeDisplay), VolumeDeltaMinSize);
		}

		/// <summary>
		/// Implementation of <see cref="Object.ToString()"/>. See base method's info.
		/// </summary>
		public override string ToString()
		{
			// Lists every field under its property name, in the same order as Equals, for
			// diagnostic output.
			ToStringUtility toString = new ToStringUtility(typeof (ScaleData));
			toString.Append("Scale", Scale);
			toString.Append("PriceDisplaySpecification", PriceDisplaySpecification);
			toString.Append("AdaptivePriceDisplaySpecification", AdaptivePriceDisplaySpecification);
			toString.Append("HasAdjustedPriceScale", HasAdjustedPriceScale);
			toString.Append("YieldResolution", YieldResolution);
			toString.Append("ExpressionInfoClass", ExpressionInfoClass);
			toString.Append("IsVolume", IsVolume);
			toString.Append("ExtraResolution", ExtraResolution);
			toString.Append("ExtraResolutionForHighPrecision", ExtraResolutionForHighPrecision);
			toString.Append("VolumeDisplay", VolumeDisplay);
			toString.Append("VolumeDeltaMinSize", VolumeDeltaMinSize);
			return toString.ToString();
		}
	}
}
