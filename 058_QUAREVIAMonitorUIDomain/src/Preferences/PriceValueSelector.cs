using QUAREVIA.Market.Service.ColumnManagerContract;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    /// <summary>
    /// Chooses the quote mode the monitor shows prices in.
    /// </summary>
    public sealed class PriceValueSelector : RadioValueSelector<QuoteMode>
    {
        public SelectedValue<QuoteMode> PriceValue
        {
            get { return SelectedValue; }
        }
    }
}
