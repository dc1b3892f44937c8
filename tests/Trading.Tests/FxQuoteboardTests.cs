using System.Linq;
using System.Windows.Forms;
using Moq;
using NUnit.Framework;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.HostStandIn;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;

namespace Trading.Tests
{
    /// <summary>
    /// The FX quoteboard (032) as 134's window builds and starts it: the launch symbol resolves,
    /// its card shows the bid and ask on the buy/sell buttons, and a click places the order through
    /// 029's order management provider.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class FxQuoteboardTests
    {
        private const string Symbol = "F.US.EU6";

        private Form _form;
        private FxQuoteboardBoard _board;

        [SetUp]
        public void SetUp()
        {
            _board = new FxQuoteboardBoard();
            _board.Quotes[Symbol] = new MarketData(1.1052, 1.1050, 1.1051, lastAskVolume: 7, lastBidVolume: 5);
            _form = new Form { Width = 600, Height = 300 };
            _form.Controls.Add(_board.Control);
        }

        [TearDown]
        public void TearDown()
        {
            _form.Close();
            _board.Dispose();
            _form.Dispose();
        }

        /// <summary>
        /// Shows the window, which completes its initialization with the launch symbol and price
        /// as the host's frame has FxQuoteboardAx do, and lets the host resolve the symbols it knows.
        /// </summary>
        private void open(string launchSymbol, double? launchPrice, params string[] knownSymbols)
        {
            _form.Shown += (sender, e) => _board.Controller.SetupDefaultView(launchSymbol, launchPrice);
            _form.Show();
            Application.DoEvents();
            _board.Resolver.ResolvePending(knownSymbols);
            Application.DoEvents();
        }

        private HostBuySellButton button(ButtonType type)
        {
            return _board.Buttons.Buttons.Last(b => b.Type == type);
        }

        /// <summary>A left click on the button, as the quoteboard hands the host's button its mouse input.</summary>
        private static void click(HostBuySellButton button)
        {
            button.OnMouseLeftButtonDown();
            button.OnMouseLeftButtonUp();
        }

        [Test]
        public void LaunchSymbol_ShowsQuotesOnTheButtons_AndBuyPlacesAMarketOrder()
        {
            open(Symbol, null, Symbol);

            // The buy button of the card carries the bid, the sell button the ask, each with its
            // volume, formatted with the symbol's scale.
            Assert.AreEqual(Symbol, button(ButtonType.Buy).Symbol);
            Assert.AreEqual("1.1050", button(ButtonType.Buy).Price);
            Assert.AreEqual("5", button(ButtonType.Buy).Volume);
            Assert.AreEqual("1.1052", button(ButtonType.Sell).Price);
            Assert.AreEqual(ButtonMode.Market, button(ButtonType.Buy).Mode);

            click(button(ButtonType.Buy));

            _board.Orders.Verify(o => o.PlaceOrder(
                It.Is<OrderPlacementData>(d => d.Type == OrderType.Market && d.Side == QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy && d.Symbol == Symbol
                                               && d.Size == 100000m && d.AccountId.Equals(new QUAREVIA.Market.Domain.Data.AccountId(77))),
                It.IsAny<System.Collections.Generic.IEnumerable<PositionQuantityData>>()), Times.Once());
        }

        [Test]
        public void LaunchPrice_BecomesTheCustomPriceOfBothButtons_OnTheTickGrid()
        {
            // The price a window is launched with is kept while the symbol resolves and then
            // becomes the card's custom price, measured in whole ticks (0.0001) from the ask.
            open(Symbol, 1.1047, Symbol);

            Assert.AreEqual(1.1047, _board.Controller.GetCustomPrice().Value, 1e-9);
            Assert.AreEqual(ButtonMode.PriceSelection, button(ButtonType.Buy).Mode);
            Assert.AreEqual("1.1047", button(ButtonType.Buy).Price);
            Assert.AreEqual("1.1047", button(ButtonType.Sell).Price);
            // A custom price is not a quote: no volume is shown.
            Assert.AreEqual(string.Empty, button(ButtonType.Sell).Volume);
        }

        [Test]
        public void AccountChange_PreparesTheSymbolAgainUnderTheNewAccount()
        {
            open(Symbol, null, Symbol);
            var account = new AccountData(new QUAREVIA.Market.Domain.Data.AccountId(78), "FX account 2", "FCM", "FX-78", "FCM", false);

            _board.TradingState.SetupGet(t => t.AccountData).Returns(account);
            _board.TradingState.Raise(t => t.AccountChanged += null, new QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<AccountData>(account));

            // The symbol prepared under account 77 is completed and prepared under 78.
            _board.Orders.Verify(o => o.CompleteTradingOnSymbol(It.IsAny<int>()), Times.Once());
            _board.Orders.Verify(o => o.PrepareTradingOnSymbol(Symbol, account.AccountId, It.IsAny<int>()), Times.Once());
        }

        [Test]
        public void UnknownSymbol_ShowsNoPrices_AndItsButtonsPlaceNoOrder()
        {
            open("F.US.XYZ", null);

            Assert.AreEqual(string.Empty, button(ButtonType.Buy).Symbol);
            Assert.AreEqual(string.Empty, button(ButtonType.Buy).Price);

            click(button(ButtonType.Buy));

            _board.Orders.Verify(o => o.PlaceOrder(It.IsAny<OrderPlacementData>(),
                It.IsAny<System.Collections.Generic.IEnumerable<PositionQuantityData>>()), Times.Never());
        }
    }
}
