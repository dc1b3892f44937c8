/*
 * Converts an aggregation model to and from JSON through a private tree of DataContract classes
 * that mirror its per-side and per-leg settings. Serialize wraps the model in a Root, whose
 * constructors copy values downward as invariant-culture strings. Deserialize parses the JSON into
 * the same tree, and FillModel calls pass down it to write values back into an existing model.
 * Buy-side entries always come first in each list; sell-side entries follow only when separate
 * settings are on. Legs are matched by position, so the target model's legs must already be in the
 * same order as when it was serialized.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.Parameters.Serialization
{
	/// <summary>
	/// Supports serialization and de-serialization of the <see cref="QUAREVIA.Trading.Parameters.Aggregation.Model"/> using Json.
	/// </summary>
	public static class AggrSerializer
	{
		#region Public Interface

		/// <summary>
		/// Serialize model.
		/// </summary>
		/// <param name="model">Model to serialize.</param>
		/// <returns>Serialization result string.</returns>
		public static string Serialize(Aggregation.Model model)
		{
			model.VerifyArgumentNotNull("model");
			// The Root constructor reads every leg of the model for the buy side, and also for the
			// sell side when the sides are separate, so the whole tree is built before any JSON is
			// written.
			return Utility.Serialize(new Root(model), Json);
		}

		/// <summary>
		/// Deserialize model.
		/// </summary>
		/// <param name="serialized">Target string with serialized model.</param>
		/// <param name="model">Destination model.</param>
		/// <exception cref="System.ArgumentNullOrEmptyException">Passed <code>serialized</code> argument is null or
		/// empty string.</exception>
		/// <exception cref="System.ArgumentNullException">Passed <code>model</code> argument is null.</exception>
		public static void Deserialize(string serialized, Aggregation.Model model)
		{
			serialized.VerifyArgumentNotNullOrEmpty("serialized");
			model.VerifyArgumentNotNull("model");

			// The cast holds because the shared serializer was built for typeof(Root). FillModel
			// then updates the passed model in place rather than creating a new one.
			var root = (Root)Utility.Deserialize(serialized, Json);
			root.FillModel(model);
		}

		#endregion  Public Interface

		#region Private

		/// <summary>
		/// One static serializer instance is shared by both public methods.
		/// </summary>
		private static readonly DataContractJsonSerializer Json = new DataContractJsonSerializer(typeof (Root));

		#region Json-serializable objects definition for aggregation model

		[DataContract]
		internal sealed class Root
		{
			public Root(Aggregation.Model model)
			{
				AggregationPatternAdditionalParameters = new AggregationPatternAdditionalParameters(model);
			}

			public void FillModel(Aggregation.Model model)
			{
				AggregationPatternAdditionalParameters.FillModel(model);
			}

			/// <summary>
			/// Member names carry a ":Type" suffix, and numeric values are stored as strings, so
			/// the JSON keys and value formats follow this naming rather than the CLR field types.
			/// </summary>
			[DataMember(Name = "AggregationPatternAdditionalParameters:Object")]
			public AggregationPatternAdditionalParameters AggregationPatternAdditionalParameters;
		}

		[DataContract]
		[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance",
		                 Justification = "Reviewed. Suppression is OK here.")]
		internal sealed class SerializationVersion
		{
			public SerializationVersion(int major, int minor)
			{
				// Invariant culture keeps the digits free of locale-specific formatting, so the
				// text reads back the same on any machine.
				MajorVersion = major.ToString(CultureInfo.InvariantCulture);
				MinorVersion = minor.ToString(CultureInfo.InvariantCulture);
			}

			[DataMember(Order = 0, Name = "MajorVersion:Int32")]
			public string MajorVersion;
			[DataMember(Order = 1, Name = "MinorVersion:Int32")]
			public string MinorVersion;
		}

		[DataContract]
		internal sealed class AggregationPatternAdditionalParameters
		{
			public AggregationPatternAdditionalParameters(Aggregation.Model model)
			{
				// Index 0 is always the buy side. FillModel depends on this order, reading entry 0
				// as Buys and entry 1 as Sells.
				AggrPatternAdditionalParameters.Add(new AggrPatternAdditionalParameter(model, TradeSide.Buys));
				AggrPatternsBuySell.Add(new AggrPatternBuySell(model, TradeSide.Buys));

				if (model.SeparateSettingsForBuysAndSells)
				{
					AggrPatternAdditionalParameters.Add(new AggrPatternAdditionalParameter(model, TradeSide.Sells));
					AggrPatternsBuySell.Add(new AggrPatternBuySell(model, TradeSide.Sells));
				}
			}

			public void FillModel(Aggregation.Model model)
			{
				// An empty list leaves the model untouched. A single entry fills only the buy side
				// and leaves SeparateSettingsForBuysAndSells unchanged. Only a second entry turns
				// that flag on.
				if (AggrPatternAdditionalParameters.Count == 0)
					return;

				AggrPatternAdditionalParameters[0].FillModel(model, TradeSide.Buys);
				AggrPatternsBuySell[0].FillModel(model, TradeSide.Buys);

				if (AggrPatternAdditionalParameters.Count == 1)
					return;

				model.SeparateSettingsForBuysAndSells = true;
				AggrPatternAdditionalParameters[1].FillModel(model, TradeSide.Sells);
				AggrPatternsBuySell[1].FillModel(model, TradeSide.Sells);
			}

			[DataMember(Order = 0, Name = "AggrPatternAdditionalParameters:Object")]
			public IList<AggrPatternAdditionalParameter> AggrPatternAdditionalParameters =
				new List<AggrPatternAdditionalParameter>();

			[DataMember(Order = 1, Name = "AggrPatternsBuySell:Object")]
			public IList<AggrPatternBuySell> AggrPatternsBuySell =
				new List<AggrPatternBuySell>();

			[DataMember(Order = 2, Name = "SerializationVersion:Object")]
			public SerializationVersion SerializationVersion = new SerializationVersion(1, 2);
		}

		[DataContract]
		internal sealed class AggrPatternAdditionalParameter
		{
			public AggrPatternAdditionalParameter(Aggregation.Model model, TradeSide side)
			{
				foreach (var leg in model.Legs)
					AggrAdditionalLegsInfo.Add(new AggrAdditionalLegInfo(leg, side));
			}

			public void FillModel(Aggregation.Model model, TradeSide side)
			{
				// The loop runs over the stored entries and indexes model.Legs by the same
				// position, so the model needs at least as many legs as were stored.
				for (var i = 0; i < AggrAdditionalLegsInfo.Count; i++)
					AggrAdditionalLegsInfo[i].FillLeg(model.Legs[i], side);
			}

			[DataMember(Order = 0, Name = "AggrAdditionalLegsInfo:Object")]
			public IList<AggrAdditionalLegInfo> AggrAdditionalLegsInfo =
				new List<AggrAdditionalLegInfo>();

			[DataMember(Order = 1, Name = "SerializationVersion:Object")]
			public SerializationVersion SerializationVersion = new SerializationVersion(1, 1);
		}

		[DataContract]
		internal sealed class AggrAdditionalLegInfo
		{
			public AggrAdditionalLegInfo(Aggregation.Leg leg, TradeSide side)
			{
				// When iceberg orders are off, a size of 0 is written. For example, iceberg off
				// gives NativeVisibleSize "0" and type "1".
				var uis = leg.GetUseIcebergOrders(side) ? leg.GetIcebergVisibleSize(side) : 0;
				NativeVisibleSize = uis.ToString(CultureInfo.InvariantCulture);

				var isUIP = !leg.GetUseIcebergOrders(side) || leg.GetIcebergOrderUnitIsPercent(side);
				NativeVisibleSizeType = isUIP ? "1" : "0"; // yes, this is weird but current test frameworks keep it
			}

			public void FillLeg(Aggregation.Leg leg, TradeSide side)
			{
				// A stored size of 0 means no iceberg orders. In that case only the flag is
				// cleared, and the leg's existing visible size and unit setting stay as they are.
				var uis = uint.Parse(NativeVisibleSize, CultureInfo.InvariantCulture);
				var useIcebergOrders = (uis != 0);

				leg.SetUseIcebergOrders(side, useIcebergOrders);

				if (useIcebergOrders)
				{
					leg.SetIcebergVisibleSize(side, uis);
					leg.SetIcebergOrderUnitIsPercent(side, NativeVisibleSizeType == "1");
				}
			}

			[DataMember(Order = 0, Name = "NativeVisibleSize:Int32")]
			public string NativeVisibleSize;
			[DataMember(Order = 1, Name = "NativeVisibleSizeType:Int32")]
			public string NativeVisibleSizeType;

			[DataMember(Order = 2, Name = "SerializationVersion:Object")]
			public SerializationVersion SerializationVersion = new SerializationVersion(1, 1);
		}

		/// <summary>
		/// The member names, not their numbers, are what get written. For example, a model value of
		/// 1 becomes "AvoidOverfills", and Enum.Parse turns it back into 1, which is then cast to
		/// the model's enum by number.
		/// </summary>
		private enum OverfillMgmtEnum
		{
			AcceptOverfills = 0,
			AvoidOverfills = 1,
			PreserveQueuePosition = 2,
		}

		[DataContract]
		internal sealed class AggrPatternBuySell
		{
			/// <summary>
			/// Each leg record gets its 1-based number from the leg's Index property, not from its
			/// position in the list.
			/// </summary>
			public AggrPatternBuySell(Aggregation.Model model, TradeSide side)
			{
				AggregationOverfillMode = ((OverfillMgmtEnum)model.GetOverfillManagement(side)).ToString();

				foreach (var item in model.Legs)
					Legs.Add(new Leg(item, side, item.Index));
			}
			public void FillModel(Aggregation.Model model, TradeSide side)
			{
				for (var i = 0; i < Legs.Count; ++i)
					Legs[i].FillLeg(model.Legs[i], side);

				// The overfill mode is applied after the legs have been filled.
				model.SetOverfillManagement(side, (Aggregation.OverfillManagement)
                                                      (System.Enum.Parse(typeof(OverfillMgmtEnum), AggregationOverfillMode)));
			}

			[DataMember(Order = 0, Name = "AggregationOverfillMode:String")]
			public string AggregationOverfillMode;
			[DataMember(Order = 1, Name = "Legs:Object")]
			public IList<Leg> Legs =
				new List<Leg>();
		}

		[DataContract]
		internal sealed class Leg
		{
			public Leg(Aggregation.Leg leg, TradeSide side, int index)
			{
				// Index 0 becomes "1". Number is written for output only; FillLeg never reads it.
				Number = (index + 1).ToString(CultureInfo.InvariantCulture);
				// A threshold of 0 becomes null, and EmitDefaultValue=false then leaves the key
				// out of the JSON. On read, a missing value leaves the leg's threshold unchanged.
				IgnoredQty = leg.GetWorkingThreshold(side) == 0
					             ? null
					             : leg.GetWorkingThreshold(side).ToString(CultureInfo.InvariantCulture);

                // Note:  We have to divide allocation percent by 100 to maintain the 0 to 1, instead of 0 to 100 that is used by the Aggregation.Model
                MMLOSpecification.AllocationPercent = (leg.GetMarketMakingTradingDistribution(side) / 100).ToString(CultureInfo.InvariantCulture);
                // Both allocation percentages are scaled in the same way, so reading back
                // multiplies each by 100.
                MTLOSpecification.AllocationPercent = (leg.GetMarketTakingTradingDistribution(side) / 100).ToString(CultureInfo.InvariantCulture);
                // Timeout is written scaled by 1000. For example, a timeout of 2 is stored as
                // "2000" and FillLeg divides it back to 2.
                MTLOSpecification.Timeout = (leg.GetTimeout(side) * 1000).ToString(CultureInfo.InvariantCulture);
				// An empty object marks the chosen order type. The unchosen one stays null and is
				// omitted, so at most one of MTLOLimit and MTLOMarket appears in the output.
				MTLOSpecification.MTLOLimit = (leg.GetPreferredOrderType(side) == Aggregation.LegOrderType.Limit) 
					                              ? new object()
					                              : null;
				MTLOSpecification.MTLOMarket = (leg.GetPreferredOrderType(side) == Aggregation.LegOrderType.Market)
					                               ? new object()
					                               : null;
			}

			public void FillLeg(Aggregation.Leg leg, TradeSide side)
			{
				if (IgnoredQty != null)
					leg.SetWorkingThreshold(side, uint.Parse(IgnoredQty, CultureInfo.InvariantCulture));

                // Note: We have to multiple allocation percent by 100 to maintain the 0 to 100, instead of 0 to 1 that is used by the Aggregation.Model
				leg.SetMarketMakingTradingDistribution(side, 100 * double.Parse(MMLOSpecification.AllocationPercent, CultureInfo.InvariantCulture));
				// For example, a stored "0.25" parses to 0.25 and is set as 25.
				leg.SetMarketTakingTradingDistribution(side, 100 * double.Parse(MTLOSpecification.AllocationPercent, CultureInfo.InvariantCulture));
				leg.SetTimeout(side, double.Parse(MTLOSpecification.Timeout, CultureInfo.InvariantCulture) / 1000);

				// If neither marker is present, the preferred order type is not changed. If both
				// are present, Market is applied last and wins.
				if (MTLOSpecification.MTLOLimit != null)
					leg.SetPreferredOrderType(side, Aggregation.LegOrderType.Limit);

				if (MTLOSpecification.MTLOMarket != null)
					leg.SetPreferredOrderType(side, Aggregation.LegOrderType.Market);
			}

			[DataMember(Order = 0, Name = "IgnoredQty:Int32", EmitDefaultValue = false)]
			public string IgnoredQty;
			/// <summary>
			/// Order=3 places Number last in the JSON even though it is declared second.
			/// </summary>
			[DataMember(Order = 3, Name = "Number:Int32")]
			public string Number;
			[DataMember(Order = 1, Name = "MMLOSpecification:Object")]
			public MMLOSpecification MMLOSpecification = new MMLOSpecification();
			[DataMember(Order = 2, Name = "MTLOSpecification:Object")]
			public MTLOSpecification MTLOSpecification = new MTLOSpecification();
		}

		[DataContract]
		internal sealed class MMLOSpecification
		{
			[DataMember(Name = "AllocationPercent:Double")]
			public string AllocationPercent;
		}

		[DataContract]
		internal sealed class MTLOSpecification
		{
			[DataMember(Order = 0, Name = "AllocationPercent:Double")]
			public string AllocationPercent;
			/// <summary>
			/// The object's contents do not matter here; only whether it is null or not is read.
			/// </summary>
			[DataMember(Order = 1, Name = "MTLOLimit:Object", EmitDefaultValue = false)]
			public object MTLOLimit;
			[DataMember(Order = 2, Name = "MTLOMarket:Object", EmitDefaultValue = false)]
			public object MTLOMarket;
			[DataMember(Order = 3, Name = "Timeout:Int32")]
			public string Timeout;
		}
		#endregion Json-serializable objects definition

		#endregion  Private
	}
}
