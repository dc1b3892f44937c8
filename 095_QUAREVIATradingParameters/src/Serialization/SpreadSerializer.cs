/*
 * Converts a spread model to and from one fixed JSON layout, using data-contract classes nested in
 * this type. Serialize builds a Root whose single ExecutionPatternLimit copies the model and one
 * Leg per model leg, converting tick counts to prices with the caller's tick sizes. Deserialize
 * reads the same tree back and lets each nested class write its part into an existing model,
 * turning prices back into ticks. Zero or null fields are mostly left out of the JSON, and the
 * fill methods map a missing value back to a model default. Both directions pair legs and tick
 * sizes by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.Parameters.Serialization
{
	/// <summary>
	/// Serializer for spread models.
	/// </summary>
	public static class SpreadSerializer
	{
		/// <summary>
		/// One serializer for the Root type, shared by both directions.
		/// </summary>
		private static readonly DataContractJsonSerializer Json = new DataContractJsonSerializer(typeof(Root));

		/// <summary>
		/// The model's overfill value is cast to this enum by number, so member order decides which
		/// name is written, and Enum.Parse maps the name back by the same number.
		/// </summary>
		private enum OverfillModeEnum
		{
			Manual,
			AutomaticHedging,
			AvoidOverfills,
		}

		/// <summary>
		/// Serializes the spread model.
		/// </summary>
		/// <param name="model">The spread model.</param>
		/// <param name="tickSizes">The tick sizes of the model legs.</param>
		/// <returns>The serialized model.</returns>
		public static string Serialize(Spread.Model model, IList<double> tickSizes)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(model, "model");
			QUAREVIAUtils.VerifyArgumentNotNull(tickSizes, "tickSizes");
			// Tick sizes are matched to legs by index, so the counts must agree before any leg is
			// converted.
			QUAREVIAUtils.VerifyArgument(model.Legs.Count == tickSizes.Count, "Tick size count is not same as model leg count.");

			var root = new Root();
			// The Root constructor chain already holds exactly one ExecutionPattern, so only slot
			// 0 is filled.
			root.ExecutionPatternMultilevel.ExecutionPatterns[0].ExecutionPatternLimit = new ExecutionPatternLimit(model, tickSizes);
			return Utility.Serialize(root, Json);
		}

		/// <summary>
		/// Deserializes the spread model.
		/// </summary>
		/// <param name="serialized">The serialized model.</param>
		/// <param name="tickSizes">The tick sizes of the model legs.</param>
		/// <param name="model">The spread model to fill.</param>
		public static void Deserialize(string serialized, IList<double> tickSizes, Spread.Model model)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(serialized, "serialized");
			QUAREVIAUtils.VerifyArgumentNotNull(tickSizes, "tickSizes");
			QUAREVIAUtils.VerifyArgumentNotNull(model, "model");
			QUAREVIAUtils.VerifyArgument(model.Legs.Count == tickSizes.Count, "Tick size count is not same as model leg count.");

			// Data-contract deserialization does not run constructors or field initializers, so
			// the pattern list and legs come only from the JSON.
			var root = (Root)Utility.Deserialize(serialized, Json);
			var limit = root.ExecutionPatternMultilevel.ExecutionPatterns[0].ExecutionPatternLimit;
			// FillModel indexes model.Legs by the deserialized leg index, so a count mismatch is
			// rejected before any leg is written.
			if (limit.Legs.Count != model.Legs.Count)
			{
				throw new InvalidOperationException("Deserialized model leg count is invalid.");
			}

			limit.FillModel(model, tickSizes);
		}

/// <summary>
/// Top of the JSON tree: Root, then the multilevel pattern, then one pattern holding the limit
/// block.
/// </summary>
[DataContract]
		internal sealed class Root
		{
			[DataMember]
			public ExecutionPatternMultilevel ExecutionPatternMultilevel = new ExecutionPatternMultilevel();
		}

[DataContract]
		internal sealed class ExecutionPatternMultilevel
		{
			public ExecutionPatternMultilevel()
			{
				// Gives Serialize a slot at index 0 to fill.
				this.ExecutionPatterns.Add(new ExecutionPattern());
			}
			[DataMember(Order = 0)]
			public IList<ExecutionPattern> ExecutionPatterns = new List<ExecutionPattern>();

			/// <summary>
			/// Written on every Serialize; Deserialize never reads it.
			/// </summary>
			[DataMember(Order = 1)]
			public Version Version = new Version(1, 11);
		}

[DataContract]
		internal sealed class ExecutionPattern
		{
			[DataMember(Order = 0)]
			public ExecutionPatternLimit ExecutionPatternLimit;

			/// <summary>
			/// The data-contract JSON writer escapes this slash as "\/"; Utility.Serialize turns it
			/// back into "/".
			/// </summary>
			[DataMember(Order = 1)]
			public string SSLegNumber = "/";

			/// <summary>
			/// Always an empty list, written as an empty JSON array.
			/// </summary>
			[DataMember(Order = 2)]
			public ICollection<object> LegCommonParameters = new List<object>();
		}

[DataContract]
		internal sealed class Version
		{
			public Version(int major, int minor)
			{
				this.Major = major;
				this.Minor = minor;
			}
			[DataMember(Order = 0)]
			public int Major;

			[DataMember(Order = 1)]
			public int Minor;
		}

[DataContract]
		internal sealed class ExecutionPatternLimit
		{
			public ExecutionPatternLimit(Spread.Model model, IList<double> tickSizes)
			{
				this.OverfillMode = ((OverfillModeEnum)model.OverfillManagement).ToString();
				// Null is left out of the JSON, and on read anything other than this exact string
				// clears the flag.
				this.PricingMethod = model.SkipSecondaryPriceAdjustment ? "IndependentLotPrice" : null;
				// The enum name when the model asks for it, else null; FillModel reads null back
				// as None.
				this.AlignToStrategyLots = model.ShouldSerializeAlignToStrategyLots() ? model.AlignToStrategyLots.ToString() : null;

				for (var i = 0; i < model.Legs.Count; i++)
				{
					// Leg numbers start at 1, for example the first model leg gets Number 1.
					this.Legs.Add(new Leg(model.Legs[i], i + 1, tickSizes[i]));
				}
			}

			/// <summary>
			/// Legs are filled first, then the spread-level overfill, pricing and alignment values.
			/// </summary>
			public void FillModel(Spread.Model model, IList<double> tickSizes)
			{
				for (var i = 0; i < this.Legs.Count; i++)
				{
					this.Legs[i].FillLegProperties(model.Legs[i], tickSizes[i]);
				}

				model.OverfillManagement = (Spread.OverfillManagement)
					Enum.Parse(typeof(OverfillModeEnum), this.OverfillMode);

				model.SkipSecondaryPriceAdjustment = this.PricingMethod == "IndependentLotPrice";

				model.AlignToStrategyLots = (this.AlignToStrategyLots == null)
					? Spread.AlignToStrategyLots.None
					: (Spread.AlignToStrategyLots)Enum.Parse(typeof(Spread.AlignToStrategyLots), this.AlignToStrategyLots);
			}

			[DataMember(Order = 0, EmitDefaultValue = true)]
			public string OverfillMode;

			/// <summary>
			/// Fixed text that FillModel does not read.
			/// </summary>
			[DataMember(Order = 1, EmitDefaultValue = true)]
			public string ExecutionRule = "Symmetric";

			[DataMember(Order = 2, EmitDefaultValue = false)]
			public string PricingMethod;

			[DataMember(Order = 3, EmitDefaultValue = false)]
			public string AlignToStrategyLots;

			[DataMember(Order = 4, EmitDefaultValue = true)]
			public IList<Leg> Legs = new List<Leg>();
		}

[DataContract]
		internal sealed class Leg
		{
			/// <summary>
			/// Copies one model leg, putting zero where the model says a value need not be saved,
			/// so that field is left out of the JSON.
			/// </summary>
			public Leg(Spread.Leg leg, int number, double tickSize)
			{
				this.Number = number;
				this.VolumeMultiplier = leg.ShouldSerializeVolumeMultiplier() ? leg.VolumeMultiplier : 0;
				this.IgnoredQty = leg.ShouldSerializeWorkingThreshold() ? leg.WorkingThreshold : 0;
				// The percentage becomes a fraction, for example 150 becomes 1.5.
				this.ProportionAdj = leg.ShouldSerializeProportionAdjustment() ? leg.ProportionAdjustment / 100.0 : 0;
				this.IsPrimary = leg.Working;

				// Only the working leg gets the primary order block and a minimum size increase;
				// other legs write neither.
				this.PrimaryOrdersLimit = leg.Working ? new PrimaryOrdersLimit(leg) : null;
				this.MinQtyIncrease = leg.Working ? leg.MinSizeIncrement : 0;

				// Exactly one secondary block is set: market legs get an empty object, replace
				// legs get pay-up or trailing, and all other legs get a plain limit block.
				if (leg.WatchedOrderType == Spread.LegOrderType.Market)
				{
					// Only the presence of this object matters; it is written as an empty JSON
					// object.
					this.SecondaryOrdersMarket = new object();
				}
				else
				{
					if (leg.ReplaceOrder)
					{
						if (leg.IsPayup)
						{
							this.SecondaryOrdersPayUp = new SecondaryOrdersPayUp(leg, tickSize);
						}
						else
						{
							this.SecondaryOrdersTrailing = new SecondaryOrdersTrailing(leg, tickSize);
						}
					}
					else
					{
						this.SecondaryOrdersLimit = new SecondaryOrdersLimit(leg, tickSize);
					}
				}
			}
			
			public void FillLegProperties(Spread.Leg leg, double tickSize)
			{
				// A missing multiplier reads back as 1.
				leg.VolumeMultiplier = this.VolumeMultiplier == 0 ? 1 : this.VolumeMultiplier;
				leg.WorkingThreshold = this.IgnoredQty == 0m ? 0m : this.IgnoredQty;
				// Going back from fraction to percentage rounds to the nearest whole percentage.
				leg.ProportionAdjustment = this.ProportionAdj == 0 ? 100 : (uint) Math.Round(this.ProportionAdj * 100);
				// IsPrimary is always written, so the working flag is always restored.
				leg.Working = this.IsPrimary;

				// With no primary block the leg's primary settings stay as they were.
				if (this.PrimaryOrdersLimit != null)
				{
					this.PrimaryOrdersLimit.FillLegProperties(leg);
				}

				// Limit legs turn replace orders off, trailing and pay-up legs turn them on;
				// market legs keep what they had.
				if (this.SecondaryOrdersMarket != null)
				{
					leg.WatchedOrderType = Spread.LegOrderType.Market;
				}
				else if (this.SecondaryOrdersLimit != null)
				{
					leg.WatchedOrderType = Spread.LegOrderType.Limit;
					leg.ReplaceOrder = false;
					// The stored price offset is turned back into ticks, for example 0.75 / 0.25 =
					// 3; rounding absorbs floating-point error in the division.
					leg.InitialOffset = (int)Math.Round(this.SecondaryOrdersLimit.InitialOffset / tickSize);
				}
				else if (this.SecondaryOrdersTrailing != null)
				{
					leg.WatchedOrderType = Spread.LegOrderType.Limit;
					leg.ReplaceOrder = true;
					leg.ReplaceOrderType = Spread.LegReplaceOrderType.TrailingLimitOppositeSise;

					this.SecondaryOrdersTrailing.FillLegProperties(leg, tickSize);
				}
				else if (this.SecondaryOrdersPayUp != null)
				{
					leg.WatchedOrderType = Spread.LegOrderType.Limit;
					leg.ReplaceOrder = true;
					leg.ReplaceOrderType = Spread.LegReplaceOrderType.Payups;

					this.SecondaryOrdersPayUp.FillLegProperties(leg, tickSize);
				}
			}
			/// <summary>
			/// Number is written but not read back; legs are paired with model legs only by list
			/// position.
			/// </summary>
			[DataMember(Order = 0, EmitDefaultValue = true)]
			public int Number;

			[DataMember(Order = 1, EmitDefaultValue = false)]
			public double VolumeMultiplier;

			[DataMember(Order = 2, EmitDefaultValue = false)]
			public decimal IgnoredQty;

			[DataMember(Order = 3, EmitDefaultValue = false)]
			public double ProportionAdj;

			[DataMember(Order = 4, EmitDefaultValue = true)]
			public bool IsPrimary;
			
			[DataMember(Order = 5, EmitDefaultValue = false)]
			public PrimaryOrdersLimit PrimaryOrdersLimit;

			[DataMember(Order = 6, EmitDefaultValue = false)]
			public decimal MinQtyIncrease;

			[DataMember(Order = 7, EmitDefaultValue = false)]
			public object SecondaryOrdersMarket;

			[DataMember(Order = 8, EmitDefaultValue = false)]
			public SecondaryOrdersLimit SecondaryOrdersLimit;

			[DataMember(Order = 9, EmitDefaultValue = false)]
			public SecondaryOrdersTrailing SecondaryOrdersTrailing;

			[DataMember(Order = 10, EmitDefaultValue = false)]
			public SecondaryOrdersPayUp SecondaryOrdersPayUp;
		}
		
[DataContract]
		internal sealed class PrimaryOrdersLimit
		{
			/// <summary>
			/// Zero and null values become 0 here, which the JSON leaves out and FillLegProperties
			/// reads back as the default or as not set.
			/// </summary>
			public PrimaryOrdersLimit(Spread.Leg leg)
			{
				this.MinQtyIncrease = leg.ShouldSerializeMinSizeIncrement() ? leg.MinSizeIncrement : 0;
				this.PriceLadderMinSize = leg.ShouldSerializePriceLadderMinSize() ? leg.PriceLadderMinSize : 0;
				this.PriceLadderMaxSize = leg.ShouldSerializePriceLadderMaxSize() ? leg.PriceLadderMaxSize : 0;
				this.PriceLevelDistance = leg.ShouldSerializePriceLevelDistance() ? leg.PriceLevelDistance : 0;
				this.PassiveLevelsNumber = leg.ShouldSerializePassiveLevelsNumber() ? leg.PassiveLevelsNumber : 0;
				if (leg.SensitivityChannel.HasValue)
				{
					// The infinity value is written as -1, which FillLegProperties maps back to
					// infinity.
					this.SensitivityChannel = leg.SensitivityChannel.Value != Spread.Leg.SensitivityChannelInfinity ? (int)leg.SensitivityChannel.Value : -1;
				}

				this.DeltaThreshold = leg.DeltaThreshold.HasValue ? leg.DeltaThreshold.Value : 0;
				this.CorrectionPeriod = leg.CorrectionPeriod.HasValue ? leg.CorrectionPeriod.Value : 0;
				this.PrimaryBifurcationDistance = leg.PrimaryBifurcation.HasValue ? leg.PrimaryBifurcation.Value : 0;

				this.FarFromMarketMode = leg.FarFromMarketMode.HasValue ? leg.FarFromMarketMode.Value.ToString() : null;
				// TopOnly is the default and is left out; FillLegProperties reads a missing mode
				// back as TopOnly.
				this.DOMUsageMode = (Spread.DomUsageMode.TopOnly == leg.DomUsageMode) ? null : leg.DomUsageMode.ToString();
			}

			public void FillLegProperties(Spread.Leg leg)
			{
				// A missing size increase falls back to the leg's volume format minimum size.
				leg.MinSizeIncrement = this.MinQtyIncrease == 0 ? leg.VolumeFormat.MinSize : this.MinQtyIncrease;
				leg.PriceLadderMinSize = this.PriceLadderMinSize == 0 ? Spread.Leg.PriceLadderMinSizeDefault : this.PriceLadderMinSize;
				leg.PriceLadderMaxSize = this.PriceLadderMaxSize == 0 ? Spread.Leg.PriceLadderMaxSizeDefault : this.PriceLadderMaxSize;
				// A missing price level distance reads back as 1.
				leg.PriceLevelDistance = this.PriceLevelDistance == 0 ? 1 : this.PriceLevelDistance;
				leg.PassiveLevelsNumber = this.PassiveLevelsNumber == 0 ? 0 : this.PassiveLevelsNumber;
				// A missing channel reads back as not set, so a channel of 0 also reads back as
				// not set.
				leg.SensitivityChannel = this.SensitivityChannel == 0
					? (uint?)null
					: (this.SensitivityChannel < 0 ? Spread.Leg.SensitivityChannelInfinity : (uint)this.SensitivityChannel);
				// Zero is written for not set, so zero and not set read back the same way for
				// these three values.
				leg.DeltaThreshold = this.DeltaThreshold == 0 ? (uint?)null : this.DeltaThreshold;
				leg.CorrectionPeriod = this.CorrectionPeriod == 0 ? (uint?)null : this.CorrectionPeriod;
				leg.PrimaryBifurcation = this.PrimaryBifurcationDistance == 0 ? (uint?)null : this.PrimaryBifurcationDistance;

				// Enum names are parsed back, so any renamed member no longer reads.
				leg.FarFromMarketMode = this.FarFromMarketMode == null
					? null
					: (Spread.FarFromMarketMode?)Enum.Parse(typeof(Spread.FarFromMarketMode), this.FarFromMarketMode);
				leg.DomUsageMode = this.DOMUsageMode == null
					? Spread.DomUsageMode.TopOnly
					: (Spread.DomUsageMode)Enum.Parse(typeof(Spread.DomUsageMode), this.DOMUsageMode);
			}
			[DataMember(Order = 0, EmitDefaultValue = false)]
			public decimal MinQtyIncrease;

			[DataMember(Order = 1, EmitDefaultValue = false)]
			public uint PriceLadderMinSize;
			
			[DataMember(Order = 2, EmitDefaultValue = false)]
			public uint PriceLadderMaxSize;
			
			[DataMember(Order = 3, EmitDefaultValue = false)]
			public uint PriceLevelDistance;
			
			[DataMember(Order = 4, EmitDefaultValue = false)]
			public uint PassiveLevelsNumber;
			
			[DataMember(Order = 5, EmitDefaultValue = false)]
			public int SensitivityChannel;

			[DataMember(Order = 6, EmitDefaultValue = false)]
			public uint DeltaThreshold;

			[DataMember(Order = 7, EmitDefaultValue = false)]
			public uint CorrectionPeriod;

			[DataMember(Order = 8, EmitDefaultValue = false)]
			public uint PrimaryBifurcationDistance;

			[DataMember(Order = 9, EmitDefaultValue = false)]
			public string FarFromMarketMode;

			[DataMember(Order = 10, EmitDefaultValue = false)]
			public string DOMUsageMode;
		}

[DataContract]
		internal sealed class SecondaryOrdersLimit
		{
			public SecondaryOrdersLimit(Spread.Leg leg, double tickSize)
			{
				// The tick count becomes a price, for example 3 ticks × 0.25 = 0.75.
				this.InitialOffset = leg.InitialOffset * tickSize;
			}
			[DataMember(Order = 0, EmitDefaultValue = false)]
			public double InitialOffset;
		}

[DataContract]
		internal sealed class SecondaryOrdersTrailing
		{
			public SecondaryOrdersTrailing(Spread.Leg leg, double tickSize)
			{
				this.InitialOffset = leg.InitialOffset * tickSize;
				// The slip in ticks becomes a price distance, for example 4 × 0.25 = 1.0.
				this.MaxTrail = leg.ReplaceOrderSlipTicks * tickSize;
				// At most one condition is set, chosen by the threshold type; any other type sets
				// none, which reads back as monitoring off.
				if (leg.MonitorDOMThreshold)
				{
					this.ConditionAbsVolume = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMVolume 
						? new ConditionVolume(leg.ReplaceOrderDOMThreshold)
						: null;
					this.ConditionRelVolume = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMVolumeRelative
						? new ConditionRelation(leg.ReplaceOrderDOMThreshold)
						: null;
					this.ConditionBBARelation = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMBBARatio
						? new ConditionRelation(leg.ReplaceOrderDOMThreshold)
						: null;
				}
			}

			/// <summary>
			/// The first non-null condition decides the threshold type; with none, DOM threshold
			/// monitoring is turned off.
			/// </summary>
			public void FillLegProperties(Spread.Leg leg, double tickSize)
			{

				leg.InitialOffset = (int)Math.Round(this.InitialOffset / tickSize);
				leg.ReplaceOrderSlipTicks = (int)Math.Round(this.MaxTrail / tickSize);

				var monitor = true;

				if (this.ConditionAbsVolume != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMVolume;
					leg.ReplaceOrderDOMThreshold = this.ConditionAbsVolume.Volume;
				}
				else if (this.ConditionRelVolume != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMVolumeRelative;
					leg.ReplaceOrderDOMThreshold = this.ConditionRelVolume.Relation;
				}
				else if (this.ConditionBBARelation != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMBBARatio;
					leg.ReplaceOrderDOMThreshold = this.ConditionBBARelation.Relation;
				}
				else
				{
					monitor = false;
				}

				leg.MonitorDOMThreshold = monitor;
			}
			/// <summary>
			/// TrailingOffset stays 0 and TrailingPeg stays fixed; neither is read back.
			/// </summary>
			[DataMember(Order = 0, EmitDefaultValue = true)]
			public uint TrailingOffset;

			[DataMember(Order = 1, EmitDefaultValue = true)]
			public string TrailingPeg = "BestBid";

			[DataMember(Order = 2, EmitDefaultValue = false)]
			public double InitialOffset;

			[DataMember(Order = 3, EmitDefaultValue = true)]
			public double MaxTrail;

			[DataMember(Order = 4, EmitDefaultValue = false)]
			public ConditionVolume ConditionAbsVolume;

			[DataMember(Order = 5, EmitDefaultValue = false)]
			public ConditionRelation ConditionRelVolume;

			[DataMember(Order = 6, EmitDefaultValue = false)]
			public ConditionRelation ConditionBBARelation;
		}

[DataContract]
		internal sealed class SecondaryOrdersPayUp
		{
			/// <summary>
			/// Like the trailing block, plus an optional time condition for the incomplete timeout.
			/// </summary>
			public SecondaryOrdersPayUp(Spread.Leg leg, double tickSize)
			{
				this.Offset = leg.ReplaceOrderSlipTicks * tickSize;
				this.InitialOffset = leg.InitialOffset * tickSize;
				// Kept only when the model says the timeout should be saved; otherwise the leg's
				// current timeout is kept on read.
				this.ConditionTime = leg.ShouldSerializeIncompleteTimeout() ? new ConditionTime(leg.IncompleteTimeout) : null;
				if (leg.MonitorDOMThreshold)
				{
					this.ConditionAbsVolume = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMVolume
						? new ConditionVolume(leg.ReplaceOrderDOMThreshold)
						: null;
					this.ConditionRelVolume = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMVolumeRelative
						? new ConditionRelation(leg.ReplaceOrderDOMThreshold)
						: null;
					this.ConditionBBARelation = leg.ThresholdConditionType == Spread.LegThresholdConditionType.DOMBBARatio
						? new ConditionRelation(leg.ReplaceOrderDOMThreshold)
						: null;
				}
			}

			public void FillLegProperties(Spread.Leg leg, double tickSize)
			{
				// Prices become ticks again, for example 1.0 / 0.25 = 4.
				leg.ReplaceOrderSlipTicks = (int)Math.Round(this.Offset / tickSize);
				leg.InitialOffset = (int)Math.Round(this.InitialOffset / tickSize);
				if (this.ConditionTime != null)
				{
					// Milliseconds go back to seconds, for example 2500 becomes 2.5.
					leg.IncompleteTimeout = this.ConditionTime.Timeout / 1000.0;
				}

				var monitor = true;

				if (this.ConditionAbsVolume != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMVolume;
					leg.ReplaceOrderDOMThreshold = this.ConditionAbsVolume.Volume;
				}
				else if (this.ConditionRelVolume != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMVolumeRelative;
					leg.ReplaceOrderDOMThreshold = this.ConditionRelVolume.Relation;
				}
				else if (this.ConditionBBARelation != null)
				{
					leg.ThresholdConditionType = Spread.LegThresholdConditionType.DOMBBARatio;
					leg.ReplaceOrderDOMThreshold = this.ConditionBBARelation.Relation;
				}
				else
				{
					monitor = false;
				}

				leg.MonitorDOMThreshold = monitor;
			}
			[DataMember(Order = 0, EmitDefaultValue = true)]
			public double Offset;

			[DataMember(Order = 1, EmitDefaultValue = false)]
			public double InitialOffset;

			[DataMember(Order = 2, EmitDefaultValue = false)]
			public ConditionTime ConditionTime;

			[DataMember(Order = 3, EmitDefaultValue = false)]
			public ConditionVolume ConditionAbsVolume;

			[DataMember(Order = 4, EmitDefaultValue = false)]
			public ConditionRelation ConditionRelVolume;

			[DataMember(Order = 5, EmitDefaultValue = false)]
			public ConditionRelation ConditionBBARelation;
		}

/// <summary>
/// Wraps a ratio so it appears as a nested JSON object.
/// </summary>
[DataContract]
		internal class ConditionRelation
		{
			public ConditionRelation(decimal relation)
			{
				this.Relation = relation;
			}
			[DataMember]
			public decimal Relation;
		}

/// <summary>
/// Wraps an absolute volume so it appears as a nested JSON object.
/// </summary>
[DataContract]
		internal class ConditionVolume
		{
			public ConditionVolume(decimal volume)
			{
				this.Volume = volume;
			}
			[DataMember]
			public decimal Volume;
		}

[DataContract]
		internal class ConditionTime
		{
			public ConditionTime(double timeSec)
			{
				// Seconds become whole milliseconds by truncation, for example 2.5 becomes 2500
				// and 0.0015 becomes 1.
				this.Timeout = (int)(timeSec * 1000);
			}
			[DataMember]
			public int Timeout;
		}

	}
}
