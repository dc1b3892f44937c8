/*
 * Works out, for one region of a spread nugget, which trade operation the region stands for and
 * how its button should be drawn. CalcInfo first maps the region through the nugget to a concrete
 * price region, then maps that to a TradeOperation with getTradeOperation. It then asks the nugget
 * whether the button is visible and disabled, what working orders it has, and whether the mouse is
 * over it. The result is an immutable snapshot: every field is set once inside CalcInfo, and the
 * private constructor means CalcInfo is the only way to get an instance.
 */
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using System.Diagnostics;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    //a usefull class to help drawing the different trade state buttons both on mouse over and on trade operations,
    //this class calculates the disabled \ enabled mouse over state of a trade button 
    //ButtonRegionInfo is used in the paint thread only
    internal sealed class ButtonRegionInfo
    {
        #region Data members
        /// <summary>
        /// The region as passed in by the caller, which may be a best-price region; hover and press
        /// detection compare against this one, not the concrete one.
        /// </summary>
        private SpreadNuggetRegion _region; 
        private SpreadNuggetRegion _concretePriceRegion; 
        private ButtonState      _buttonState;
        private WorkingOrdersState    _workingOrdersState; 
        private TradeOperation   _tradeOperation; 
        private bool             _isValid;
        #endregion Data members

        #region Constructors
        private ButtonRegionInfo()
            { }
        #endregion Constructors

        #region Properties
        public SpreadNuggetRegion Region
            { get { return _region; } }
        
        // in Selector mode, starting region may be interpreted as a "best price" region 
        // this property always has concrete spread\native market region by network
        public SpreadNuggetRegion ConcretePriceRegion
            { get { return _concretePriceRegion; } }
        
        public ButtonState ButtonState
            { get { return _buttonState; } }
        
        public WorkingOrdersState WorkingOrdersState
            { get { return _workingOrdersState; } }
        
        public TradeOperation TradeOperation
            { get { return _tradeOperation; } }
        
        /// <summary>
        /// Disabled is the only one of the four states that blocks the button.
        /// </summary>
        public bool IsDisabled
            { get { return _buttonState == ButtonState.Disabled; } }
        
        public bool IsValid
            { get { return _isValid; } }
        
        #endregion Properties

        #region Static CalcInfo
        //CalcInfo analizes NuggetData structure 
        //members to determine if trade command is available at the moment
        public static ButtonRegionInfo CalcInfo(SpreadNugget nugget, SpreadNuggetRegion region)
        {
            if (nugget == null)
                return null;
            
            // The operation and the working-orders state are taken from the concrete region, so a
            // best-price region is judged by the market it currently resolves to.
            var concretePriceRegion = nugget.ConvertFromBestToConcrete(region);
            var tradeOperation = getTradeOperation(concretePriceRegion);
            ButtonRegionInfo buttonInfo = new ButtonRegionInfo();
            
            // An unmapped region yields TradeOperation.None, which makes the info invalid whatever
            // the nugget's visibility says.
            buttonInfo._isValid = tradeOperation != TradeOperation.None 
                && nugget.IsButtonVisible(tradeOperation);
            
            buttonInfo._region = region;
            buttonInfo._concretePriceRegion = concretePriceRegion;
            buttonInfo._tradeOperation = tradeOperation;
            buttonInfo._workingOrdersState = nugget.GetWorkingOrdersState(concretePriceRegion);
            
            //button should be disabled if either enableTrading is false, or buttonDisabled in general
            if (nugget.IsButtonDisabled(tradeOperation))
                buttonInfo._buttonState = ButtonState.Disabled;
            else if (nugget.MouseOverRegion == region)
                buttonInfo._buttonState = nugget.IsRegionPressed
                    ? ButtonState.Pressed : ButtonState.Hover;
            else 
                buttonInfo._buttonState = ButtonState.Normal;

            // These asserts run only in debug builds and check that this calculation agrees with
            // the nugget's own per-region queries.
            Debug.Assert(buttonInfo.TradeOperation == nugget.GetTradeOperation(region));
            Debug.Assert(buttonInfo.IsValid == nugget.IsTradeOperationAvailable(region));
            
            return buttonInfo;
        }
        #endregion Static CalcInfo

        #region Private getTradeOperation
        /// <summary>
        /// Maps each of the eight concrete button and price-cell regions to its operation: market
        /// buttons give MKT operations, and price cells give LMT operations, with ask cells giving
        /// sells and bid cells giving buys. Any other region fails an assert in debug builds and
        /// returns None.
        /// </summary>
        internal static TradeOperation getTradeOperation(SpreadNuggetRegion concretePriceRegion)
        {
            switch (concretePriceRegion)
            {
                case SpreadNuggetRegion.SyntheticMarketSellButtonRegion:
                    return TradeOperation.SyntheticSellMKT;

                case SpreadNuggetRegion.SyntheticMarketBuyButtonRegion:
                    return TradeOperation.SyntheticBuyMKT;

                case SpreadNuggetRegion.NativeMarketBuyButtonRegion:
                    return TradeOperation.NativeBuyMKT;

                case SpreadNuggetRegion.NativeMarketSellButtonRegion:
                    return TradeOperation.NativeSellMKT;

                case SpreadNuggetRegion.SyntheticAskPriceCellRegion:
                    return TradeOperation.SyntheticSellLMT;

                case SpreadNuggetRegion.SyntheticBidPriceCellRegion:
                    return TradeOperation.SyntheticBuyLMT;

                case SpreadNuggetRegion.NativeAskPriceCellRegion:
                    return TradeOperation.NativeSellLMT;

                case SpreadNuggetRegion.NativeBidPriceCellRegion:
                    return TradeOperation.NativeBuyLMT;

                default:
                    Debug.Fail("concretePriceRegion has unknown value.");
                    return TradeOperation.None;
            }
        }
        #endregion Private getTradeOperation
    }
}
