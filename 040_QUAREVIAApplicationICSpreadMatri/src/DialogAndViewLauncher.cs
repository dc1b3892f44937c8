/*
 * Forwards chart, default-window and trading-window requests to a spread matrix controller that is
 * injected after construction. Until a controller arrives, launches are logged and dropped. Each
 * entry point only warns about an unresolved symbol, then calls launchView, which remaps the price
 * and skips empty symbols.
 */
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
   internal sealed class DialogAndViewLauncher : IReceiver<ISpreadMatrixController>,
      IDialogAndViewLauncher
   {
      #region Constants

      /// <summary>
      /// Price passed to the controller when no price applies; it is also the default for chart
      /// launches.
      /// </summary>
      private const double OrderPriceNotSpecified = -2147483648.0;
      /// <summary>
      /// A price equal to this value is replaced by OrderPriceNotSpecified before launching.
      /// </summary>
      private const double OrderPriceMarket = 2147483648.0;

      #endregion

      #region Constructor

      public DialogAndViewLauncher(IInjector injector)
      {
         injector.RegisterReceiver(this);
      }

      #endregion

      #region IReceiver<ISpreadMatrixController> Members

      void IReceiver<ISpreadMatrixController>.InjectObject(ISpreadMatrixController spreadMatrixController)
      {
         // A null controller is reported and ignored, so any controller injected earlier stays in
         // place.
         if (spreadMatrixController == null)
         {
            ErrorHandlingUtils.HandleError(this, "InjectObject request received with null spread matrix controller.");
            return;
         }
         ICProvidersUtils.InitializeComReference(ref _spreadMatrixController, spreadMatrixController);
      }

      #endregion

      #region IDialogAndViewLauncher Members

      void IDialogAndViewLauncher.OpenChart(SymbolPriceInfo priceInfo)
      {
         if (!priceInfo.IsSymbolResolved)
         {
            Log.Warn("[DialogAndViewLauncher] OpenChart is called for unresolved symbol '{0}'.", priceInfo.Symbol);
         }

         // Chart launches pass no price, so the defaults apply: OrderPriceNotSpecified and isBid
         // false.
         launchView(ELaunchViewType.VT_CHART, priceInfo.LaunchSymbol);
      }

      void IDialogAndViewLauncher.OpenDefaultWindow(SymbolPriceInfo priceInfo)
      {
         if (!priceInfo.IsSymbolResolved)
         {
            Log.Warn("[DialogAndViewLauncher] OpenDefaultWindow is called for unresolved symbol '{0}'.", priceInfo.Symbol);
         }

         launchView(ELaunchViewType.VT_DEFAULT, priceInfo.LaunchSymbol, priceInfo.Price, priceInfo.IsBidPrice);
      }

      void IDialogAndViewLauncher.OpenDefaultTradingWindow(SymbolPriceInfo priceInfo)
      {
         if (!priceInfo.IsSymbolResolved)
         {
            Log.Warn("[DialogAndViewLauncher] OpenDefaultTradingWindow is called for unresolved symbol '{0}'.", priceInfo.Symbol);
         }

         launchView(ELaunchViewType.VT_TRADING, priceInfo.LaunchSymbol, priceInfo.Price, priceInfo.IsBidPrice);
      }

      #endregion

      #region Private Methods

      private void launchView(ELaunchViewType viewType, string symbol,
         double price = OrderPriceNotSpecified, bool isBid = false)
      {
         if (_spreadMatrixController == null)
         {
            Log.Warn("[DialogAndViewLauncher] Spread Matrix Controller is null. Launching view request ignored. View type: {0}.", viewType);
            return;
         }

         // Example: a price equal to OrderPriceMarket reaches the controller as
         // OrderPriceNotSpecified, while any other price passes unchanged.
         if (DoubleUtility.Compare(price, OrderPriceMarket) == 0)
         {
            price = OrderPriceNotSpecified;
         }

         // A null or empty launch symbol silently skips the launch, without the warning given for
         // a missing controller.
         if (!string.IsNullOrEmpty(symbol))
         {
            _spreadMatrixController.LaunchView(viewType, symbol, price, isBid);
         }
      }

      #endregion

      #region Variables

      private ISpreadMatrixController _spreadMatrixController;

      #endregion
   }
}
