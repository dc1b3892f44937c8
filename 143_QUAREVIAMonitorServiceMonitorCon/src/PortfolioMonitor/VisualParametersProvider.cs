/*
 * Builds the per-column visual settings (formatting, conditional colouring, heatmap, histogram and
 * market depth colouring) for the portfolio monitor from a column's trading entity type. Each
 * public entry point creates a fresh VisualParameters object and fills its groups by calling
 * private factory methods, which switch on the entity type and return a configured group or null
 * when that group does not apply. GetParameters and GetDefaultParameters share those factories, so
 * changing one factory changes both results. No state is kept between calls, and every call
 * returns new objects the caller owns. getDataType classifies entity types as numeric or text, and
 * the conditional colouring factories use it to build their conditions.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;

using QUAREVIA.Monitor.Domain.Data;
using Column = QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// PM-300: Provider involved for creating the visual parameters
    /// <para>Critical file as it contains defaults for portfolio monitor.</para>
    /// </summary>
    internal static class VisualParametersProvider
    {
        /// <summary>
        /// Returns the full set of groups a column of this type supports. A group is null when the
        /// type does not take it, and Filtering is never set here. For example, LiveOrderBid gets
        /// all five groups, while StrategyName gets only a BasicFormatting group, since every other
        /// factory returns null for it.
        /// </summary>
        public static VisualParameters GetParameters(Column.TradingEntityType entityType)
        {
            // BasicFormatting is never null here because createBasicFormattinGroup has a default
            // branch. The other four groups depend on the type lists in their factories.
            return new VisualParameters()
            {
                BasicFormatting = createBasicFormattinGroup(entityType),
                ConditionalColoring = createConditionalColoringGroup(entityType),
                Heatmap = createHeatmapGroup(entityType),
                Histogram = createHistogramGroup(entityType),
                MarketDepthColoring = createMarketDepthColoringGroup(entityType),
            };
        }

        /// <summary>
        /// Returns only the preset styling: basic formatting, market depth colouring and
        /// conditional colouring. Histogram and Heatmap stay unset.
        /// </summary>
        public static VisualParameters GetDefaultParameters(Column.TradingEntityType entityType)
        {
            // MarketDepthColoring is never null in this result, because
            // createDefaultMarketDepthColoringGroup builds an active group for any type. For types
            // outside its switches, only the flags are set. BasicFormatting and
            // ConditionalColoring are null for types their default factories do not list.
            return new VisualParameters()
            {
                BasicFormatting = createDefaultBasicFormattinGroup(entityType),
                MarketDepthColoring = createDefaultMarketDepthColoringGroup(entityType),
                ConditionalColoring = createDefaultConditionalColoringGroup(entityType),
            };
        }

        /// <param name="tradingEntitySpecification">Nullable</param>
        public static DataType GetDataType(TradingEntitySpecification tradingEntitySpecification)
        {
            // A missing specification yields the enum's default value instead of reaching
            // getDataType.
            if (tradingEntitySpecification == null)
                return default(DataType);
            return getDataType(tradingEntitySpecification.TradingEntityType);
        }

        /// <summary>
        /// Builds parameters that carry only a histogram, drawn as thick bars with no axis. It
        /// starts from the provider's histogram metadata defaults.
        /// </summary>
        public static VisualParameters CreateVisualParametersWithHistogram(
            IMetadataProvider provider)
        {
            // The provider is dereferenced right after this, so it is checked first.
            QUAREVIAUtils.VerifyArgumentNotNull(provider, "provider");

            HistogramGroup histogramGroup = new HistogramGroup();

            #region Write into HistogramGroup histogramParams
            // Reset runs before the assignments below, so those five settings override whatever
            // the metadata wrote into the group.
            provider.HistogramMetadata.Reset(histogramGroup);
            histogramGroup.ToShowBarsOnly = true;
            histogramGroup.AxisLocation = HistogramAxisLocation.Off;
            histogramGroup.IsInitialized = true;
            histogramGroup.IsActive = true;
            histogramGroup.Thickness = HistogramBarsThickness.Thick;
            #endregion

            // Only Histogram is filled, and every other group on the result is left unset.
            VisualParameters visualParameters = new VisualParameters
            {
                Histogram = histogramGroup
            };
            return visualParameters;
        }

        #region Private methods

        /// <summary>
        /// Maps an entity type to the data type its values are compared as. Numeric columns
        /// (quantities, prices, P&amp;L and volumes) map to Double, and text and drop-down columns
        /// map to String.
        /// </summary>
        private static DataType getDataType(Column.TradingEntityType tradingEntityType)
        {
            // The case lists here must cover every type that the conditional colouring factories
            // pass in. Otherwise those calls reach the Verify branch below.
            switch (tradingEntityType)
            {
                case Column.TradingEntityType.Quantity:
                case Column.TradingEntityType.NetPL:
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice:
                case Column.TradingEntityType.OrderCountWorking:
                case Column.TradingEntityType.OrderCountFill:
                case Column.TradingEntityType.OrderPrice:
                case Column.TradingEntityType.OrderAverageFillPrice:
                case Column.TradingEntityType.PositionProfitAndLoss:
                case Column.TradingEntityType.PositionOverUnderPosition:
                case Column.TradingEntityType.LiveOrderAsk:
                case Column.TradingEntityType.LiveOrderBid:
                case Column.TradingEntityType.OrderTriggeringLevel:
                case Column.TradingEntityType.OrderDevicePrice:
                case Column.TradingEntityType.TradedOpenTradePL:
                case Column.TradingEntityType.TradedOpenTradePLPoints:
                case Column.TradingEntityType.TradedOpenTradePLTicks:
                case Column.TradingEntityType.TradedOpenTradeEquity:
                case Column.TradingEntityType.TradedOpenTradeEquityPoints:
                case Column.TradingEntityType.TradedOpenTradeEquityTicks:
                case Column.TradingEntityType.NetPLPoints:
                case Column.TradingEntityType.NetPLTicks:
                case Column.TradingEntityType.PreviousNetPL:
                case Column.TradingEntityType.RealizedPL:
                case Column.TradingEntityType.RealizedPLPoints:
                case Column.TradingEntityType.RealizedPLTicks:
                case Column.TradingEntityType.HistoricalOpenTradeEquity:
                case Column.TradingEntityType.HistoricalOpenTradePL:
                case Column.TradingEntityType.HistoricalOpenTradePLPoints:
                case Column.TradingEntityType.HistoricalOpenTradePLTicks:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossPointsColumn:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossTicksColumn:
                    return DataType.Double;
                case Column.TradingEntityType.StrategyName:
                case Column.TradingEntityType.SpecifiableStrategyType:
                case Column.TradingEntityType.OrderCellDropDownList:
                case Column.TradingEntityType.OrderStopPriceType:
                case Column.TradingEntityType.OrderReason:
                case Column.TradingEntityType.SessionOrderReason:
                // BssFuturesTicketExpDateDdl and BssFuturesTicketExecInstructionDdl count as
                // String here, but createBasicFormattinGroup does not list them, so they get its
                // default formatting instead.
                case Column.TradingEntityType.BssTicketTypeDdl:
                case Column.TradingEntityType.BssFuturesTicketExpDateDdl:
                case Column.TradingEntityType.BssFuturesTicketExecInstructionDdl:
                    return DataType.String;
            }
            // Reports unsupported types through Verify. If that call returns, the method falls
            // back to the enum's default value.
            QUAREVIAUtils.Verify(false, "Not supported trading entity type {0} is provided.", tradingEntityType);
            return default(DataType);
        }

        /// <summary>
        /// Types listed here get a bare HistogramGroup with none of the active or initialized flags
        /// this class sets elsewhere. Every other type, including NetPL and the order depth
        /// volumes, gets null.
        /// </summary>
        private static HistogramGroup createHistogramGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.Quantity:
                case Column.TradingEntityType.PositionProfitAndLoss:
                case Column.TradingEntityType.PositionOverUnderPosition:
                case Column.TradingEntityType.LiveOrderAsk:
                case Column.TradingEntityType.LiveOrderBid:
                case Column.TradingEntityType.TradedOpenTradePL:
                case Column.TradingEntityType.TradedOpenTradePLPoints:
                case Column.TradingEntityType.TradedOpenTradePLTicks:
                case Column.TradingEntityType.TradedOpenTradeEquity:
                case Column.TradingEntityType.TradedOpenTradeEquityPoints:
                case Column.TradingEntityType.TradedOpenTradeEquityTicks:
                case Column.TradingEntityType.HistoricalOpenTradeEquity:
                case Column.TradingEntityType.HistoricalOpenTradePL:
                case Column.TradingEntityType.HistoricalOpenTradePLPoints:
                case Column.TradingEntityType.HistoricalOpenTradePLTicks:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossPointsColumn:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossTicksColumn:
                    return new HistogramGroup();
            }
            return null;
        }

        /// <summary>
        /// Only the live bid and ask columns support a heatmap.
        /// </summary>
        private static HeatmapGroup createHeatmapGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderAsk:
                case Column.TradingEntityType.LiveOrderBid:
                    return new HeatmapGroup();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Order depth volume, order price and bid/ask columns get an empty conditional colouring
        /// group typed by getDataType. Profit, loss and quantity columns get the preset
        /// positive/negative colouring from the default factory, and the rest get null.
        /// </summary>
        private static ConditionalColoringGroup createConditionalColoringGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice:
                case Column.TradingEntityType.OrderPrice:
                case Column.TradingEntityType.OrderAverageFillPrice:
                case Column.TradingEntityType.LiveOrderAsk:
                case Column.TradingEntityType.LiveOrderBid:
                    // Each type in this branch maps to Double in getDataType, so the group is
                    // always numeric.
                    return new ConditionalColoringGroup(VisualParametersProvider.getDataType(entityType));
                case Column.TradingEntityType.Quantity:
                case Column.TradingEntityType.NetPL:
                case Column.TradingEntityType.PositionProfitAndLoss:
                case Column.TradingEntityType.PositionOverUnderPosition:
                case Column.TradingEntityType.TradedOpenTradePL:
                case Column.TradingEntityType.TradedOpenTradePLPoints:
                case Column.TradingEntityType.TradedOpenTradePLTicks:
                case Column.TradingEntityType.TradedOpenTradeEquity:
                case Column.TradingEntityType.TradedOpenTradeEquityPoints:
                case Column.TradingEntityType.TradedOpenTradeEquityTicks:
                case Column.TradingEntityType.NetPLPoints:
                case Column.TradingEntityType.NetPLTicks:
                case Column.TradingEntityType.PreviousNetPL:
                case Column.TradingEntityType.RealizedPL:
                case Column.TradingEntityType.RealizedPLPoints:
                case Column.TradingEntityType.RealizedPLTicks:
                case Column.TradingEntityType.HistoricalOpenTradeEquity:
                case Column.TradingEntityType.HistoricalOpenTradePL:
                case Column.TradingEntityType.HistoricalOpenTradePLPoints:
                case Column.TradingEntityType.HistoricalOpenTradePLTicks:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossPointsColumn:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossTicksColumn:
                    // Each type in this branch is listed in createDefaultConditionalColoringGroup,
                    // so the result here is not null.
                    return createDefaultConditionalColoringGroup(entityType);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the preset green/red scheme per type. NetPL, previous net P&amp;L and realized
        /// P&amp;L columns use the brighter pair, and position, open trade, historical and total
        /// realized columns use the darker pair. Unlisted types return null.
        /// </summary>
        private static ConditionalColoringGroup createDefaultConditionalColoringGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.NetPL:
                case Column.TradingEntityType.NetPLPoints:
                case Column.TradingEntityType.NetPLTicks:
                case Column.TradingEntityType.PreviousNetPL:
                case Column.TradingEntityType.RealizedPL:
                case Column.TradingEntityType.RealizedPLPoints:
                case Column.TradingEntityType.RealizedPLTicks:
                    // Brighter pair: green (0,117,0) for positive values and red (204,0,0) for
                    // negative ones, both with white text.
                    return createPositiveNegativeConditionalColoringGroup(
                        Color.FromArgb(0, 117, 0),//Green
                        Color.FromArgb(204, 0, 0),//Red
                        VisualParametersProvider.getDataType(entityType));
                case Column.TradingEntityType.Quantity:
                case Column.TradingEntityType.PositionProfitAndLoss:
                case Column.TradingEntityType.PositionOverUnderPosition:
                case Column.TradingEntityType.TradedOpenTradePL:
                case Column.TradingEntityType.TradedOpenTradePLPoints:
                case Column.TradingEntityType.TradedOpenTradePLTicks:
                case Column.TradingEntityType.TradedOpenTradeEquity:
                case Column.TradingEntityType.TradedOpenTradeEquityPoints:
                case Column.TradingEntityType.TradedOpenTradeEquityTicks:
                case Column.TradingEntityType.HistoricalOpenTradeEquity:
                case Column.TradingEntityType.HistoricalOpenTradePL:
                case Column.TradingEntityType.HistoricalOpenTradePLPoints:
                case Column.TradingEntityType.HistoricalOpenTradePLTicks:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossPointsColumn:
                case Column.TradingEntityType.TotalLiveOrderRealizedProfitAndLossTicksColumn:
                    // Darker pair: green (21,63,0) and red (124,0,0), both with white text.
                    return createPositiveNegativeConditionalColoringGroup(
                        Color.FromArgb(21, 63, 0),//Green
                        Color.FromArgb(124, 0, 0),//Red
                        VisualParametersProvider.getDataType(entityType));
            }
            return null;
        }

        /// <summary>
        /// Builds an active group holding three conditions in a fixed order. The first is
        /// greater-than with white text on positiveColor. The second is less-than with white text
        /// on negativeColor. The third is a not-equals condition with no colours set. All three
        /// compare against the default filtering parameter for dataType.
        /// </summary>
        private static ConditionalColoringGroup createPositiveNegativeConditionalColoringGroup(
            Color positiveColor,
            Color negativeColor,
            DataType dataType)
        {
            ConditionalColoringGroup conditionalColoringParams = new ConditionalColoringGroup(dataType);
            conditionalColoringParams.IsActive = true;
            conditionalColoringParams.IsInitialized = true;

            // The conditions are added in a fixed order, so anything that reads the list by
            // position depends on this sequence.
            conditionalColoringParams.Conditions.Add(
                createCondition(Color.White, positiveColor, ConditionOperator.GreaterThan, dataType));
            conditionalColoringParams.Conditions.Add(
                createCondition(Color.White, negativeColor, ConditionOperator.LessThan, dataType));
            // Unlike the two entries above, this condition sets no fore or back colour. Its colour
            // flags are left at whatever SimpleCondition starts with.
            conditionalColoringParams.Conditions.Add(
                createActiveCondition(ConditionOperator.NotEqualsTo, dataType));

            return conditionalColoringParams;
        }

        /// <summary>
        /// Extends an active condition with explicit colours, and marks both colours as used so
        /// they take effect.
        /// </summary>
        private static SimpleCondition createCondition(
            Color foreColor,
            Color backColor,
            ConditionOperator conditionOperator,
            DataType dataType)
        {
            // Building on createActiveCondition keeps the operator, flags and default parameters
            // the same as in the uncoloured condition.
            SimpleCondition condition = VisualParametersProvider.createActiveCondition(conditionOperator, dataType);
            condition.ForeColor = foreColor;
            condition.IsForeColorUsed = true;
            condition.BackColor = backColor;
            condition.IsBackColorUsed = true;
            return condition;
        }

        /// <summary>
        /// Creates an active, initialized condition for the operator. It fills both parameter slots
        /// with the same value from FilteringGroupMetadata.GetDefaultParameter for the data type.
        /// </summary>
        private static SimpleCondition createActiveCondition(ConditionOperator @operator, DataType dataType)
        {
            string dataTypeDefaultParam = FilteringGroupMetadata.GetDefaultParameter(dataType);
            return new SimpleCondition
            {
                IsActive = true,
                IsInitialized = true,
                Operator = @operator,
                Parameters = new string[]{dataTypeDefaultParam, dataTypeDefaultParam}
            };
        }

        /// <summary>
        /// Depth, price and bid/ask columns get the coloured defaults. The listed text and
        /// drop-down columns get a group built with every parameter bit except TextAlignment, since
        /// the ~ operator inverts that single flag. All other columns get every bit, via the
        /// complement of the enum's zero value.
        /// </summary>
        private static BasicFormattingGroup createBasicFormattinGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice:
                case Column.TradingEntityType.OrderPrice:
                case Column.TradingEntityType.OrderAverageFillPrice:
                case Column.TradingEntityType.LiveOrderAsk:
                case Column.TradingEntityType.LiveOrderBid:
                case Column.TradingEntityType.OrderTriggeringLevel:
                case Column.TradingEntityType.OrderDevicePrice:
                    // Each type in this branch has a case in createDefaultBasicFormattinGroup, so
                    // the result is a coloured, active group.
                    return createDefaultBasicFormattinGroup(entityType);
                case Column.TradingEntityType.StrategyName:
                case Column.TradingEntityType.SpecifiableStrategyType:
                case Column.TradingEntityType.OrderCellDropDownList:
                case Column.TradingEntityType.OrderStopPriceType:
                case Column.TradingEntityType.OrderReason:
                case Column.TradingEntityType.SessionOrderReason:
                case Column.TradingEntityType.BssTicketTypeDdl:
                    return new BasicFormattingGroup(~BasicFormattingGroupParameters.TextAlignment);
                default:
                    return new BasicFormattingGroup(~default(BasicFormattingGroupParameters));
            }
        }

        /// <summary>
        /// Returns preset colours for depth, bid/ask and order price columns, and null for any
        /// other type. Ahead volume shares the bid's green, and other volume shares the ask's red.
        /// </summary>
        private static BasicFormattingGroup createDefaultBasicFormattinGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                    return createBasicFormattingGroupWithForeColor(Color.White, Color.FromArgb(102, 102, 102)); // Dark Gray background and White text
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                    return createBasicFormattingGroupWithForeColor(Color.Black, Color.FromArgb(153, 153, 153)); // Default colors: Light Gray background and Black text
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice: // fall over
                case Column.TradingEntityType.LiveOrderBid:
                    return createBasicFormattingGroupWithForeColor(Color.White, Color.FromArgb(0, 164, 0)); // Default colors: Green background and White text
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice: // fall over
                case Column.TradingEntityType.LiveOrderAsk:
                    return createBasicFormattingGroupWithForeColor(Color.White, Color.FromArgb(192, 0, 0)); // Default colors: Dark Red background and White text
                case Column.TradingEntityType.OrderPrice:  // PM-541: Set background color to none.
                case Column.TradingEntityType.OrderAverageFillPrice:
                case Column.TradingEntityType.OrderTriggeringLevel:
                case Column.TradingEntityType.OrderDevicePrice:
                    // Passing only a fore colour leaves the background at Color.Empty, so
                    // IsBackColorUsed is never set and no background is applied. The text is white
                    // and bold.
                    QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting.BasicFormattingGroup createBasicFormattingGroupResult = createBasicFormattingGroupWithForeColor(Color.White);// Default colors: White text
                    createBasicFormattingGroupResult.FontStyle = FontStyle.Bold;
                    return createBasicFormattingGroupResult;
            }

            return null;
        }

        /// <summary>
        /// Shorthand for a text-colour-only group. Color.Empty makes the two-argument overload skip
        /// the background.
        /// </summary>
        private static BasicFormattingGroup createBasicFormattingGroupWithForeColor(Color foreColor)
        {
            return VisualParametersProvider.createBasicFormattingGroupWithForeColor(foreColor, Color.Empty);
        }

        /// <summary>
        /// Creates an active group with all parameter bits set. A colour is applied, and its used
        /// flag raised, only when it is not Color.Empty. Note that Color.Empty is not the same as
        /// an explicit black made with FromArgb(0,0,0), which would still be applied.
        /// </summary>
        private static BasicFormattingGroup createBasicFormattingGroupWithForeColor(Color foreColor, Color backColor)
        {
            QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting.BasicFormattingGroup createBasicFormattingGroupResult = new BasicFormattingGroup(~default(BasicFormattingGroupParameters));
            createBasicFormattingGroupResult.IsActive = true;
            createBasicFormattingGroupResult.IsInitialized = true;

            if (!foreColor.IsEmpty)
            {
                createBasicFormattingGroupResult.IsForeColorUsed = true;
                createBasicFormattingGroupResult.ForeColor = foreColor;
            }

            if (!backColor.IsEmpty)
            {
                createBasicFormattingGroupResult.IsBackColorUsed = true;
                createBasicFormattingGroupResult.BackColor = backColor;
            }

            return createBasicFormattingGroupResult;
        }

        /// <summary>
        /// Only the four order depth volume columns and the live bid/ask columns get market depth
        /// colouring here. All others get null.
        /// </summary>
        private static MarketDepthColoringGroup createMarketDepthColoringGroup(Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case (Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice):
                case (Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice):
                case (Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice):
                case (Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice):
                case (Column.TradingEntityType.LiveOrderAsk):
                case (Column.TradingEntityType.LiveOrderBid):
                    return createDefaultMarketDepthColoringGroup(entityType);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Applies the colours first and the gradient direction second. The two steps touch
        /// separate properties, so either order gives the same group.
        /// </summary>
        private static void resetMarketDepthGroup(MarketDepthColoringGroup group, Column.TradingEntityType entityType)
        {
            resetMarketDepthColors(group, entityType);
            resetDirections(group, entityType);
        }

        /// <summary>
        /// Ask-side columns (total, other and ask) use a left-to-right gradient, and bid-side
        /// columns (own, ahead and bid) use a right-to-left one. Unlisted types keep whatever
        /// direction the group already has.
        /// </summary>
        private static void resetDirections(MarketDepthColoringGroup group, Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderAsk:
                    group.Direction = MarketDepthColoringGradientDirection.LeftToRight;
                    break;
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderBid:
                    group.Direction = MarketDepthColoringGradientDirection.RightToLeft;
                    break;
            }
        }

        /// <summary>
        /// Sets the gradient start colour and text colour per column. Total volume gets light grey
        /// with black text, own volume dark grey, other volume and ask red, and ahead volume and
        /// bid green, the last three with white text.
        /// </summary>
        private static void resetMarketDepthColors(MarketDepthColoringGroup group, Column.TradingEntityType entityType)
        {
            switch (entityType)
            {
                case Column.TradingEntityType.LiveOrderDepthTotalVolumeAtPrice:
                    group.StartColor = Color.FromArgb(173, 173, 173);
                    group.ForeColor = Color.Black;
                    break;
                case Column.TradingEntityType.LiveOrderDepthOwnVolumeAtPrice:
                    group.StartColor = Color.FromArgb(92, 92, 92);
                    group.ForeColor = Color.White;
                    break;
                case Column.TradingEntityType.LiveOrderDepthOtherVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderAsk:
                    group.StartColor = Color.FromArgb(242, 0, 0);
                    group.ForeColor = Color.White;
                    break;
                case Column.TradingEntityType.LiveOrderDepthAheadVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderBid:
                    group.StartColor = Color.FromArgb(94, 194, 94);
                    group.ForeColor = Color.White;
                    break;
                // These two types are matched only to leave their colours unchanged, the same
                // outcome as for any unlisted type.
                case Column.TradingEntityType.LiveOrderDepthAheadBidAskVolumeAtPrice:
                case Column.TradingEntityType.LiveOrderDepthBehindBidAskVolumeAtPrice:
                    break;
            }

            // Runs for every type after the switch. So even where ForeColor was assigned above,
            // the group reports it as unused.
            group.IsForeColorUsed = false;
        }

        /// <summary>
        /// Builds a new group and runs the colour and direction reset on it before marking it
        /// active and initialized. It returns a non-null group for any entity type.
        /// </summary>
        private static MarketDepthColoringGroup createDefaultMarketDepthColoringGroup(Column.TradingEntityType entityType)
        {
            MarketDepthColoringGroup group = new MarketDepthColoringGroup();
            resetMarketDepthGroup(group, entityType);
            group.IsActive = true;
            group.IsInitialized = true;
            return group;
        }
        #endregion
    }
}
