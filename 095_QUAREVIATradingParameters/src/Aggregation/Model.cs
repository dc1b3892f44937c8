/*
 * An aggregation symbol model. It owns a LegCollection and a ModelEnablements, keeps overfill
 * management for each side, and has a flag for separate buy and sell settings. Both constructors
 * create the collection and then subscribe to its add, change and update events. The handlers make
 * sure Avoid is only kept while a side's market-making distributions sum to at most 100, demoting
 * it to Accept otherwise. When no leg has a market-making share, the handlers also reset every
 * market-making offset. Other helpers sum, split evenly, normalize and serialize the legs'
 * per-side distributions. Clone deep-copies legs and enablements.
 */
namespace QUAREVIA.Trading.Parameters.Aggregation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Trading.ParametersContract;

    [DebuggerDisplay("Aggregation symbol = {Symbol}, Legs = {Legs}, SymbolEnablements = {SymbolEnablements}")]
    public sealed class Model : QUAREVIA.Trading.Parameters.SymbolModel, System.ICloneable
    {
        #region Internal members

        /// <summary>
        /// The fields below and ShouldSerializeOverfillManagement also use OverfillManagement.Avoid
        /// directly, so changing the default means editing all three places.
        /// </summary>
        private const OverfillManagement OVERFILL_MANAGEMENT_DEFAULT = OverfillManagement.Avoid;

        public static readonly bool SEPARATE_SETTINGS_FOR_BUYS_AND_SELLS_DEFAULT = false;

        #endregion
        #region Instance fields and properties

        private readonly ModelEnablements _enablements;
        private readonly LegCollection _legs;
        /// <summary>
        /// Both sides start at Avoid even when the initial legs' market-making sum is over 100; the
        /// first leg event corrects this.
        /// </summary>
        private OverfillManagement _overfillManagementBuys = OverfillManagement.Avoid;
        private OverfillManagement _overfillManagementSells = OverfillManagement.Avoid;
        private bool _separateSettingsForBuysAndSells = SEPARATE_SETTINGS_FOR_BUYS_AND_SELLS_DEFAULT;

        #endregion

        public Model(string aggregationSymbol, bool isQFormula, ModelEnablements enablements)
            : base(aggregationSymbol, isQFormula)
        {
            _enablements = QUAREVIAUtils.EnsureArgumentNotNull<ModelEnablements>(enablements, "enablements");
            _legs = new LegCollection();

            // Subscribing must follow creation of _legs. Legs passed to the second constructor are
            // already inside the collection by then, so no handler runs for them.
            initialize();
        }

        public Model(string aggregationSymbol, bool isQFormula, IEnumerable<Leg> legs, ModelEnablements enablements)
            : base(aggregationSymbol, isQFormula)
        {
            _enablements = QUAREVIAUtils.EnsureArgumentNotNull<ModelEnablements>(enablements, "enablements");
            _legs = new LegCollection(legs);

            initialize();
        }

        #region SymbolModel override members

        /// <summary>
        /// Returns the same instance as AggregationEnablements, typed as the base contract.
        /// </summary>
        public override ISymbolModelEnablements SymbolEnablements { [DebuggerStepThrough] get { return _enablements; } }

        #endregion
        #region Public members

        public ModelEnablements AggregationEnablements { [DebuggerStepThrough] get { return _enablements; } }

        // Trading parameters

        public OverfillManagement GetOverfillManagement(TradeSide side)
        {
            // Any side other than Buys reads the sells value.
            return side == TradeSide.Buys ? _overfillManagementBuys : _overfillManagementSells;
        }

        public void SetOverfillManagement(TradeSide side, OverfillManagement value)
        {
            if (side == TradeSide.Buys)
                setOverfillManagement(ref _overfillManagementBuys, TradeSide.Buys, value);
            else
                setOverfillManagement(ref _overfillManagementSells, TradeSide.Sells, value);
        }

        public bool SeparateSettingsForBuysAndSells
        {
            get { return _separateSettingsForBuysAndSells; }
            set
            {
                if (_separateSettingsForBuysAndSells != value)
                {
                    _separateSettingsForBuysAndSells = value;
                    RaisePropertyChanged("SeparateSettingsForBuysAndSells");
                }
            }
        }

        #endregion
        #region .NET Serialization descriptor interface

        public bool ShouldSerializeOverfillManagement(TradeSide side)
        {
            return GetOverfillManagement(side) != OverfillManagement.Avoid;
        }

        public void ResetOverfillManagement(TradeSide side)
        {
            SetOverfillManagement(side, OVERFILL_MANAGEMENT_DEFAULT);
        }

        #endregion
        #region Legs

        public LegCollection Legs { [DebuggerStepThrough] get { return _legs; } }

        #endregion
        #region Helpers for .NET Serialization descriptor and for the user

        /// <summary>
        /// True as soon as any leg has a non-zero market-making share on the side. With no legs it
        /// returns false.
        /// </summary>
        public bool IsMarketMakingMode(TradeSide side)
        {
            foreach (var leg in Legs)
            {
                if (leg.GetMarketMakingTradingDistribution(side) != Leg.TradingDistributionMin)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses exact double equality with 100, so a sum off only by floating-point error counts as
        /// not normalized.
        /// </summary>
        public bool IsMarketTakingDistributionsNormalized(TradeSide side)
        {
            var range = Leg.TradingDistributionMax - Leg.TradingDistributionMin;
            var sum = calculateMarketTakingDistributionsSum(side);

            return sum == range;
        }

        /// <summary>
        /// Avoid is possible while the market-making shares sum to 100 or less. With no legs the
        /// sum is 0, so this returns true.
        /// </summary>
        public bool CanAvoidOverfills(TradeSide side)
        {
            return calculateMarketMakingDistributionsSum(side) <= Leg.TradingDistributionMax;
        }

        /// <summary>
        /// Copies each leg's market-taking share into its market-making share. Each set raises a
        /// leg change that Model handles, so overfill management is re-checked after every leg.
        /// </summary>
        public void InitMarketMakingMode(TradeSide side)
        {
            foreach (var leg in Legs)
                leg.SetMarketMakingTradingDistribution(side, leg.GetMarketTakingTradingDistribution(side));
        }

        /// <summary>
        /// Splits 100 evenly over the side's market-making shares and needs at least one leg. With
        /// 3 legs, def is 33.333…; the setter stores 33.3 for legs 2 and 1, and leg 0 receives 100
        /// - 66.6, stored as 33.4. Every set raises a leg change, so overfill management is checked
        /// against each intermediate state, not only the final one.
        /// </summary>
        public void ResetMarketMakingMode(TradeSide side)
        {
            var range = Leg.TradingDistributionMax - Leg.TradingDistributionMin;
            var distr = 0.0;
            var def = Leg.TradingDistributionMin + (range / _legs.Count);

            // Clear all legs, accumulate distributions sum.
            // Don't perform first leg because of rounding errors.
            for (var i = _legs.Count - 1; i > 0; --i)
            {
                var leg = _legs[i];

                leg.SetMarketMakingTradingDistribution(side, def);
                distr += leg.GetMarketMakingTradingDistribution(side);
            }

            // The first leg absorbs whatever the rounded shares of the others leave over, so the
            // total is 100.
            _legs[0].SetMarketMakingTradingDistribution(side, range - distr);
        }

        /// <summary>
        /// Recreates the value ResetMarketMakingMode would give this leg, using a scratch Leg so
        /// the same setter rounding applies. It returns true only when the real share differs. A
        /// leg that is not in this model throws NotSupportedException.
        /// </summary>
        public bool ShouldSerializeMarketMakingTradingDistribution(Leg leg, TradeSide side)
        {
            var index = _legs.IndexOf(leg);

            if (index == -1)
                throw new NotSupportedException("Leg doesn't belong to this model.");

            var range = Leg.TradingDistributionMax - Leg.TradingDistributionMin;
            var legDummy = new Leg("Dummy");
            var def = Leg.TradingDistributionMin + (range / _legs.Count);

            // With 3 legs, the scratch leg holds 33.3. For index 0 it is then set to 100 - 33.3 *
            // 2, which the setter rounds to 33.4, matching the leftover that Reset assigns.
            legDummy.SetMarketMakingTradingDistribution(side, def);

            // First leg can contain something other than default value.
            if (index == 0)
                legDummy.SetMarketMakingTradingDistribution(side, range - (legDummy.GetMarketMakingTradingDistribution(side) * (_legs.Count - 1)));

            return leg.GetMarketMakingTradingDistribution(side) != legDummy.GetMarketMakingTradingDistribution(side);
        }

        /// <summary>
        /// Makes the side's market-taking shares sum to 100 in one of three ways. If the sum is
        /// already 100, nothing happens. If every share is 0, it does the same even split as
        /// ResetMarketMakingMode and ignores fixedLegIndex. Otherwise it spreads the difference
        /// over the legs in index order, skipping fixedLegIndex.
        /// </summary>
        public void NormalizeMarketTakingDistributions(int fixedLegIndex, TradeSide side)
        {
            var range = Leg.TradingDistributionMax - Leg.TradingDistributionMin;
            var sum = calculateMarketTakingDistributionsSum(side);

            if (sum == range)
                return;

            // Shares are never negative, so a zero sum means every leg is at 0.
            if (sum == Leg.TradingDistributionMin)
            {
                var def = Leg.TradingDistributionMin + (range / _legs.Count);

                // Clear all legs, accumulate distributions sum (first leg is not included and will have default value)
                for (var i = _legs.Count - 1; i > 0; --i)
                {
                    var leg = _legs[i];

                    leg.SetMarketTakingTradingDistribution(side, def);
                    sum += leg.GetMarketTakingTradingDistribution(side);
                }

                // First leg is not normalized because of rounding errors.
                _legs[0].SetMarketTakingTradingDistribution(side, range - sum);
            }
            else
            {
                // Legs 10, 80, 30 give a sum of 120, so dltr is -20. With fixedLegIndex 1, leg 0
                // clamps to 0 and absorbs -10, leg 1 is skipped, and leg 2 becomes 20, giving a
                // total of 100. Rounding to one digit removes double noise so the loop can reach
                // exactly 0.
                var dltr = System.Math.Round(range - sum, Leg.TradingDistributionFractionPrecision);

                // Stops once nothing is left. If the remaining legs all reach their clamps, or the
                // fixed leg is the only one, some difference can remain and the sum stays away
                // from 100.
                for (var i = 0; i < _legs.Count && dltr != Leg.TradingDistributionMin; ++i)
                {
                    if (i != fixedLegIndex)
                    {
                        var leg = _legs[i];
                        var tradDistrCur = leg.GetMarketTakingTradingDistribution(side);

                        leg.SetMarketTakingTradingDistribution(side, tradDistrCur + dltr);
                        // Only the change the setter actually applied, after rounding and
                        // clamping, is subtracted. The rest carries on to the next leg.
                        dltr = System.Math.Round(dltr - (leg.GetMarketTakingTradingDistribution(side) - tradDistrCur), Leg.TradingDistributionFractionPrecision);
                    }
                }
            }
        }

        #endregion
        #region Direct leg properties serialization helpers methods

        /// <summary>
        /// True only when the leg uses iceberg orders on the side, which is the non-default value.
        /// A leg that is not in this model throws NotSupportedException.
        /// </summary>
        public bool ShouldSerializeUseIcebergOrders(Leg leg, TradeSide side)
        {
            if (_legs.IndexOf(leg) == -1)
                throw new NotSupportedException("Leg doesn't belong to this model.");

            return leg.GetUseIcebergOrders(side);
        }

        public void ResetUseIcebergOrders(TradeSide side)
        {
            foreach (var leg in Legs)
                leg.SetUseIcebergOrders(side, Leg.USE_ICEBERG_ORDERS_DEFAULT);
        }

        /// <summary>
        /// Each unit change also re-validates that leg's visible size under the percent range,
        /// through the leg setter.
        /// </summary>
        public void ResetIcebergOrdersUnit(TradeSide side)
        {
            foreach (var leg in Legs)
                leg.SetIcebergOrderUnitIsPercent(side, Leg.ICEBERG_ORDER_UNIT_IS_PERCENT_DEFAULT);
        }

        public void ResetIcebergVisibleSize(TradeSide side)
        {
            foreach (var leg in Legs)
                leg.SetIcebergVisibleSize(side, Leg.ICEBERG_VISIBLE_SIZE_DEFAULT);
        }

        /// <summary>
        /// Offsets are written only if at least one leg has a non-zero market-making offset on the
        /// side.
        /// </summary>
        public bool ShouldSerializeMarketMakingLegOffset(TradeSide side)
        {
            return Legs.Any(leg => leg.GetMarketMakingLegOffset(side) != Leg.LegOffsetDefault);
        }

        public void ResetMarketMakingLegOffset(TradeSide side)
        {
            foreach (var leg in Legs)
                leg.SetMarketMakingLegOffset(side, Leg.LegOffsetDefault);
        }

        #endregion
        #region ISymbolModelVisitor implementation

        /// <summary>
        /// Double dispatch: `this` has type Aggregation.Model here, so the aggregation overload of
        /// Visit is called.
        /// </summary>
        public override void AcceptVisitor(ISymbolModelVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion
        #region ICloneable interface implementation

        /// <summary>
        /// Leg.Clone raises no events, and the cloned legs go into the new model's constructor
        /// before it subscribes to them.
        /// </summary>
        public object Clone()
        {
            var legs = new Leg[Legs.Count];

            for (var i = 0; i < Legs.Count; ++i)
                legs[i] = (Leg)Legs[i].Clone();

            var model = new Model(Symbol, IsQFormula, legs, (ModelEnablements)AggregationEnablements.Clone()) { SymbolColor = SymbolColor };

            // The new model already starts at Avoid, so copying Avoid changes nothing. Copying
            // Accept or PreserveQueuePosition goes through the normal setter, which raises an
            // event.
            model.SetOverfillManagement(TradeSide.Buys, GetOverfillManagement(TradeSide.Buys));
            model.SetOverfillManagement(TradeSide.Sells, GetOverfillManagement(TradeSide.Sells));
            model.SeparateSettingsForBuysAndSells = SeparateSettingsForBuysAndSells;

            return model;
        }

        #endregion
        #region Private members

        private void initialize()
        {
            _legs.LegAdded += handleLegAdded;
            _legs.LegChanged += handleLegChanged;
            _legs.LegUpdated += handleLegUpdated;
        }

        /// <summary>
        /// A request for Avoid that the current market-making sum cannot meet calls itself again
        /// with Accept, which then stores Accept and raises the event. For example, shares of 60
        /// and 60 sum to 120, so asking for Avoid stores Accept. The recursion ends because Accept
        /// never takes this branch.
        /// </summary>
        private void setOverfillManagement(ref OverfillManagement backingField, TradeSide side, OverfillManagement value)
        {
            if (backingField == value)
                return;

            if (value == OverfillManagement.Avoid && !CanAvoidOverfills(side))
            {
                setOverfillManagement(ref backingField, side, OverfillManagement.Accept);
            }
            else
            {
                backingField = value;

                RaisePropertyChanged(new AggrPropertyChangedEventArgs("OverfillManagement", side));
            }
        }

        /// <summary>
        /// Adds up the side's market-taking shares. With no legs the result is 0.
        /// </summary>
        private double calculateMarketTakingDistributionsSum(TradeSide side)
        {
            double sum = 0;

            foreach (var leg in Legs)
                sum += leg.GetMarketTakingTradingDistribution(side);

            return sum;
        }

        private double calculateMarketMakingDistributionsSum(TradeSide side)
        {
            double sum = 0;

            foreach (var leg in Legs)
                sum += leg.GetMarketMakingTradingDistribution(side);

            return sum;
        }

        /// <summary>
        /// Only demotes Avoid to Accept. It never restores Avoid when the sum later drops back to
        /// 100 or below.
        /// </summary>
        private void ensureCorrectOverfillManagement(TradeSide side)
        {
            if (GetOverfillManagement(side) == OverfillManagement.Avoid && !CanAvoidOverfills(side))
            {
                SetOverfillManagement(side, OverfillManagement.Accept);
            }
        }

        /// <summary>
        /// When every leg's market-making share on the side is 0, all market-making offsets are
        /// reset to 0. Those resets raise "MarketMakingLegOffset" changes, which the LegChanged
        /// handler does not react to, so there is no recursion.
        /// </summary>
        private void fixupMarketMakingMode(TradeSide side)
        {
            if (!IsMarketMakingMode(side))
            {
                // it's market-taking mode
                ResetMarketMakingLegOffset(side);
            }
        }

        /// <summary>
        /// A newly added leg carries values for both sides, so both sides are re-checked.
        /// </summary>
        private void handleLegAdded(object sender, LegEventArgs<Leg> args)
        {
            ensureCorrectOverfillManagement(TradeSide.Buys);
            ensureCorrectOverfillManagement(TradeSide.Sells);
            fixupMarketMakingMode(TradeSide.Buys);
            fixupMarketMakingMode(TradeSide.Sells);
        }

        /// <summary>
        /// Every leg change is forwarded as a model change. Only market-making share changes
        /// trigger the overfill and offset checks.
        /// </summary>
        private void handleLegChanged(object sender, LegChangedEventArgs<Leg> args)
        {
            RaiseChanged();

            // Considering only Market-Making mode changes
            if (args.PropertyName == "MarketMakingTradingDistribution")
            {
                var aggrArgs = args as AggrLegChangedEventArgs;
                // Event args without side information fall back to checking the buys side.
                var side = aggrArgs == null ? TradeSide.Buys : aggrArgs.TradeSide;
                ensureCorrectOverfillManagement(side);
                fixupMarketMakingMode(side);
            }
        }

        /// <summary>
        /// An updated leg may have changed either side, so both sides are re-checked.
        /// </summary>
        private void handleLegUpdated(object sender, LegUpdatedEventArgs<Leg> args)
        {
            ensureCorrectOverfillManagement(TradeSide.Buys);
            ensureCorrectOverfillManagement(TradeSide.Sells);
            fixupMarketMakingMode(TradeSide.Buys);
            fixupMarketMakingMode(TradeSide.Sells);
        }

        #endregion
    }
}
