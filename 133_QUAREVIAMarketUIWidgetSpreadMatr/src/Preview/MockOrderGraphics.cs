/*
 * Implements IOrderGraphics for the preview with no images and no text labels. Icon, tooltip and
 * accessor lookups give null, name and text lookups give an empty string, and the strategy color
 * is Color.Empty. Only the size helpers do real work: they format decimals by rounding and then
 * cutting to a length, parse with decimal.TryParse, and step a size by whole increments. Nothing
 * is stored between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
   internal sealed class MockOrderGraphics : IOrderGraphics
   {
      public IOrderTypeIconAccessor GetOrderTypeIconsAccessor(IOrderState orderState, bool isStacked, bool isDisabled = false)
      {
         return null;
      }

      public IOrderTypeIconAccessor GetOrderTypeIconsAccessor(OrderPlacementData orderPlacementData, bool isStacked, bool isDisabled = false)
      {
         return null;
      }

      public Image GetOrderInfoIcon(IEnumerable<IOrderState> orderStates)
      {
         return null;
      }

      public string GetOrderTypeShortName(OrderParameters orderParameters)
      {
         return string.Empty;
      }

      public string GetOrderDurationAndFillPolicyShortName(OrderDurationAndFillPolicy orderDurationAndFillPolicy)
      {
         return string.Empty;
      }

      public string GetOrderModeShortName(OrderMode orderMode)
      {
         return string.Empty;
      }

      public string GetOrderSpeculationTypeName(OrderSpeculationType speculationType)
      {
         return string.Empty;
      }

      public string GetOrderFillEffectName(OrderFillEffect fillEffect)
      {
         return string.Empty;
      }

      public string GetExtendedOrderSideName(ExtendedOrderSide extendedOrderSide)
      {
         return string.Empty;
      }

      public Image GetScrollToOrderIcon(OrderType orderType)
      {
         return null;
      }

      public Image GetFilledOrderIcon()
      {
         return null;
      }

      public IOrderTooltipProvider CreateTooltipProvider(IOrderState orderState)
      {
         return null;
      }

      public string GetOrderDurationText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetOrderSideText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetOrderTypeText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetOrderSizeText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetOrderRemainingSizeText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetOrderStatusText(IOrderState orderState)
      {
         return string.Empty;
      }

      public string GetGmtText(DateTime gmt)
      {
         return string.Empty;
      }

      public Color GetSyntheticStrategyColor(string contract)
      {
         return Color.Empty;
      }

      public string FormatOrderSize(decimal value, int maxLength, int fractionalPartLength)
      {
         // Rounds first and then cuts the text, so the length limit drops digits without rounding
         // them. For example, 1.23456 with 2 fractional digits becomes 1.23, and with maxLength 3
         // it becomes 1.2. Math.Round on decimal rounds halves to even, so 2.5 with zero digits
         // gives 2. ToString uses the current culture's separator.
         var result = Math.Round(value, fractionalPartLength).ToString();
         return result.Substring(0, Math.Min(result.Length, maxLength));
      }

      public string FormatPositionVolume(decimal value, int maxLength, int fractionalPartLength)
      {
         // maxLength and fractionalPartLength are not applied, so volumes come out at full
         // precision and any length.
         return value.ToString();
      }

      public bool TryParseOrderSize(string value, out decimal result)
      {
         // Parses with the current culture and no length limit. On failure the method returns
         // false and result is zero.
         return decimal.TryParse(value, out result);
      }

      public bool TryParsePositionVolume(string value, out decimal result)
      {
         return decimal.TryParse(value, out result);
      }

      public decimal IncrementOrderSize(decimal value, int distance, int maxLength, int fractionalPartLength, decimal minSizeIncrement)
      {
         // Moves by whole increments, and a negative distance steps down: 5 with distance -2 and
         // increment 0.5 gives 4. The length and digit arguments are not applied, and the result
         // has no lower bound.
         return value + minSizeIncrement * distance;
      }

      public string FormatOrderSizePlain(decimal value, int maxLength, int fractionalPartLength)
      {
         // Uses the same rounding and truncation as FormatOrderSize, so plain and regular
         // formatting give identical text.
         var result = Math.Round(value, fractionalPartLength).ToString();
         return result.Substring(0, Math.Min(result.Length, maxLength));
      }
   }
}
