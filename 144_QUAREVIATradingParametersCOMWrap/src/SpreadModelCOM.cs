/*
 * Exposes a spread model to COM clients as a live wrapper. Reads and writes of SymbolColor and
 * WorkingLegs go straight to the wrapped Spread.Model. GetParameters builds a separate
 * SpreadModelParametersCOM from the model's current values, converting each enum and each leg into
 * its COM form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;
using QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
    internal sealed class SpreadModelCOM : SymbolModelCOM, ISpreadModel
    {
        #region Private members

        private readonly Spread.Model _spreadModel;

        #endregion

        #region Constructors

        public SpreadModelCOM(Spread.Model spreadModel)
        {
            // The helper's return value is what gets stored, so the field is assigned only through
            // this check and stays fixed afterwards.
            _spreadModel = spreadModel.EnsureArgumentNotNull("spreadModel");
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Supplying the spread model here routes the inherited SymbolColor property to this model.
        /// </summary>
        protected override SymbolModel Model
        {
            [DebuggerStepThrough]
            get { return _spreadModel; }
        }

        public override IModelParameters GetParameters()
        {
            // Symbol and IsQFormula go through the constructor because the parameters object
            // exposes them read-only; an empty or null symbol makes the base constructor throw.
            var parameters = new SpreadModelParametersCOM(_spreadModel.Symbol, _spreadModel.IsQFormula);

            parameters.SymbolColor = _spreadModel.SymbolColor;
            parameters.OverfillManagement = Converter.ConvertEnum<SpreadOverfillManagement>(_spreadModel.OverfillManagement);
            parameters.RoundingMode = (Converter.ConvertEnum<COMInterop.RoundingMode>(_spreadModel.RoundingMode));
            parameters.AlignToStrategyLots = Converter.ConvertEnum<SpreadAlignToStrategyLots>(_spreadModel.AlignToStrategyLots);
            parameters.SkipSecondaryPriceAdjustment = _spreadModel.SkipSecondaryPriceAdjustment;
            // Legs are converted in collection order, so position i in the resulting array matches
            // leg index i as used by WorkingLegs.
            var legs = new List<SpreadLeg>(_spreadModel.Legs.Count);
            foreach (var leg in _spreadModel.Legs)
                legs.Add(Converter.Convert(leg));

            parameters.Legs = legs.ToArray();

            return parameters;
        }

        #endregion

        #region Public methods

        public int[] WorkingLegs
        {
            get
            {
                LegCollection legs = _spreadModel.Legs;
                var workingLegsIndexes = new List<int>();
                // For Working flags true, false, true this yields {0, 2}; with no working legs it
                // yields an empty array.
                for (int i = 0; i < legs.Count; i++)
                    if (legs[i].Working)
                        workingLegsIndexes.Add(i);
                return workingLegsIndexes.ToArray();
            }
            set
            {
                value.VerifyArgumentNotNull("value");

                LegCollection legs = _spreadModel.Legs;
                // Every leg is reassigned, so an empty array clears all flags. With three legs,
                // {2} gives false, false, true. Indexes that are duplicated, negative or past the
                // end have no further effect.
                for (int i = 0; i < legs.Count; i++)
                    legs[i].Working = Array.IndexOf(value, i) != -1;
            }
        }

        #endregion
    }
}
