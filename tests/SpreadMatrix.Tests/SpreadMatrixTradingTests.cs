/*
 * Tests send trade events to a table-view matrix control whose model is the recording
 * RoutingModel, then compare the recorded order lines. The market event's last argument is 2, yet
 * both recorded orders carry quantity 1, the quantity the test name calls the trading quantity.
 * The second test checks that assigning the current trading mode keeps it and that assigning its
 * opposite switches it.
 */
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Market.UI.Widget.SpreadMatrix;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview;

namespace SpreadMatrix.Tests
{
    /// <summary>
    /// Trading from the matrix: a click on a cell becomes an order on the model's trade routing.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class SpreadMatrixTradingTests
    {
        [Test]
        public void LimitAndMarketClicksPlaceOrdersOfTheTradingQuantityOnTheRouting()
        {
            var model = new RoutingModel(MockSpreadResolver.CreateSampleModel(SpreadMatrixViewType.Table));
            // The collaborators the control does not need here are passed as null, and only a mock
            // trading state provider is supplied.
            using (var control = new SpreadMatrixControl(SpreadMatrixViewType.Table, null, null, null, null, null, new MockTradingStateProvider()))
            {
                // The model is attached before any order, so orders go to its routing, which is
                // the recorder.
                control.InitializePreview(SpreadMatrixViewType.Table, model);
                var matrix = (ISpreadMatrix)control;

                matrix.PlaceOrder(new TradeEventArgs(TradeOperation.NativeBuyLMT, "CLEZ7", 97.5, 1));
                matrix.PlaceOrder(new TradeEventArgs(TradeOperation.SyntheticSellMKT, "CLEZ7-CLEF8", 2));

                Assert.AreEqual(new[] { "LMT Buy 1 CLEZ7 @97.5", "MKT Sell 1 CLEZ7-CLEF8" }, model.Orders.ToArray());
            }
        }

        [Test]
        public void SettingTheTradingModeItAlreadyHasDoesNotSwitchIt()
        {
            using (var preview = new SpreadMatrixPreview(SpreadMatrixViewType.Table))
            {
                bool initial = preview.IsTradingOn;
                // Assigning the value the preview already has must leave it unchanged. Only the
                // opposite value switches it.
                preview.IsTradingOn = initial;
                Assert.AreEqual(initial, preview.IsTradingOn);
                preview.IsTradingOn = !initial;
                Assert.AreEqual(!initial, preview.IsTradingOn);
            }
        }
    }
}
