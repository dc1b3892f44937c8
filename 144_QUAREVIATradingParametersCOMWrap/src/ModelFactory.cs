/*
 * Converts COM model parameters and enablements into a symbol model, choosing a spread or
 * aggregation builder from the model type. Each builder pulls the legs out of COM through FillLegs
 * into an empty array and converts each leg. It then creates the model with the converted
 * enablements and copies the remaining settings onto the model, converting enums and colors as it
 * goes.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;
using QUAREVIA.Trading.Parameters.COMInterop;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
	/// <summary>
	/// Creates strategy model for TradingParameters client by the given parameters.
	/// </summary>
	internal static class ModelFactory
	{
		public static SymbolModel CreateSymbolModel(ModelType modelType,
			IModelParameters modelParameters, IModelEnablements modelEnablements)
		{
			// Both arguments are checked before the switch, so a null argument fails even for an
			// unsupported model type.
			modelParameters.VerifyArgumentNotNull("modelParameters");
			modelEnablements.VerifyArgumentNotNull("modelEnablements");
			switch (modelType)
			{
				// The casts throw InvalidCastException if the parameters or enablements do not
				// implement the interface for the requested model type.
				case ModelType.Spread:
					return CreateSpreadModel((ISpreadModelParameters) modelParameters,
						(ISpreadModelEnablements) modelEnablements);
				case ModelType.Aggregation:
					return CreateAggregationModel((IAggregationModelParameters) modelParameters,
						(IAggregationModelEnablements) modelEnablements);
				default:
					throw new NotSupportedException(
						"Model type " + modelType + " is not supported.");
			}
		}

		public static Spread.Model CreateSpreadModel(ISpreadModelParameters modelParameters,
			ISpreadModelEnablements modelEnablements)
		{
			modelParameters.VerifyArgumentNotNull("modelParameters");
			modelEnablements.VerifyArgumentNotNull("modelEnablements");

			// The COM side replaces this empty array through the ref parameter, and the list
			// capacity then matches the number of legs it returned.
			var comLegs = new SpreadLeg[0];
			modelParameters.FillLegs(ref comLegs);
			var legs = new List<Spread.Leg>(comLegs.Length);
			foreach (SpreadLeg comLeg in comLegs)
			{
				legs.Add(comLeg.Convert());
			}
			// FillKillPatternsEnabled is the only spread enablement copied from COM.
			var enablements = new Spread.ModelEnablements
					{
						FillKillPatternsEnabled = modelEnablements.FillKillPatternsEnabled
					};
			var model = new Spread.Model(modelParameters.SymbolName, modelParameters.IsQFormula,
				legs, enablements);
			model.SymbolColor = modelParameters.SymbolColor.Convert<System.Drawing.Color>();
			model.OverfillManagement = modelParameters.OverfillManagement.ConvertEnum<QUAREVIA.Trading.Parameters.Spread.OverfillManagement>();
			model.AlignToStrategyLots = modelParameters.AlignToStrategyLots.ConvertEnum<QUAREVIA.Trading.Parameters.Spread.AlignToStrategyLots>();
			model.SkipSecondaryPriceAdjustment = modelParameters.SkipSecondaryPriceAdjustment;
			model.RoundingMode = modelParameters.RoundingMode.ConvertEnum<RoundingMode>();
			return model;
		}

		public static Aggregation.Model CreateAggregationModel(IAggregationModelParameters modelParameters,
			IAggregationModelEnablements modelEnablements)
		{
			modelParameters.VerifyArgumentNotNull("modelParameters");
			modelEnablements.VerifyArgumentNotNull("modelEnablements");

			IAggregationModelSideParameters buyParameters = modelParameters.BuyParameters;
			IAggregationModelSideParameters sellParameters = modelParameters.SellParameters;
			// The finally block releases both side parameter objects whether the model is built or
			// an exception is thrown.
			try
			{
				var comBuyLegs = new AggregationLeg[0];
				buyParameters.FillLegs(ref comBuyLegs);

				var comSellLegs = new AggregationLeg[0];
				sellParameters.FillLegs(ref comSellLegs);

				var legs = new List<Aggregation.Leg>(comBuyLegs.Length);
				// Buy and sell legs are paired by index, and the buy count sets the number of
				// model legs. For example, 3 buy legs and 3 sell legs give 3 model legs, each
				// built from buy leg i and sell leg i. The sell array therefore needs at least as
				// many entries as the buy array, or indexing throws.
				for (int i = 0; i < comBuyLegs.Length; ++i)
				{
					AggregationLeg comBuyLeg = comBuyLegs[i];
					AggregationLeg comSellLeg = comSellLegs[i];
					legs.Add(comBuyLeg.Convert(comSellLeg));
				}
				var enablements = new Aggregation.ModelEnablements();
				var icebergEnablements = new bool[0];
				// an array of IcebergState values is converted into array of bool enablements
				modelEnablements.FillIcebergEnablements(ref icebergEnablements);
				enablements.SetIcebergEnablements(icebergEnablements);
				enablements.AreOffsetsEnabled = modelEnablements.AreOffsetsEnabled;
				var model = new Aggregation.Model(modelParameters.SymbolName, modelParameters.IsQFormula, legs,
					enablements);
				model.SymbolColor = modelParameters.SymbolColor.Convert<System.Drawing.Color>();
				// Overfill management is set separately for each side, from that side's own
				// parameters.
				model.SetOverfillManagement(TradeSide.Buys,
					buyParameters.OverfillManagement.ConvertEnum<QUAREVIA.Trading.Parameters.Aggregation.OverfillManagement>());
				model.SetOverfillManagement(TradeSide.Sells,
					sellParameters.OverfillManagement.ConvertEnum<QUAREVIA.Trading.Parameters.Aggregation.OverfillManagement>());
				model.SeparateSettingsForBuysAndSells = modelParameters.SeparateSettingsForBuysAndSells;
				return model;
			}
			finally
			{
				// The COM references are released only when the objects really are COM objects,
				// because ReleaseComObject throws for plain managed objects.
				if (Marshal.IsComObject(sellParameters))
					Marshal.ReleaseComObject(sellParameters);
				if (Marshal.IsComObject(buyParameters))
					Marshal.ReleaseComObject(buyParameters);
			}
		}
	}
}
