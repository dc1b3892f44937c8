/*
 * Internal host callbacks whose names parallel the COM event interface but carry no arrays.
 * FormatPrices returns labels instead of filling an array.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    internal interface IHostUIServices
    {
        void DisplayChart();

        void AddToPortfolio();

        void SaveAsPortfolio();

        void OpenPortfolio();

        void PlaceOrder();

        void ChangeMainSymbol(string rawSymbol);

        void ButtonStateChanged();

        string UpdatePointLabel(
            int contractId,
            int curveId);

        string[] FormatPrices(
            int contractId,
            double[] points);

        void RemoveCurve(
            int curveId);

        void DefaultContractAction();
    }
}
