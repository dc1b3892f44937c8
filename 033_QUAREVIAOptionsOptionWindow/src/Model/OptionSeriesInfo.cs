/*
 * Mutable value bundle of commodity, underlying symbol, description and a completeness flag.
 */
namespace QUAREVIA.Options.OptionWindow.Model {

  internal struct OptionSeriesInfo {

    public string Commodity;
    public string UnderlyingSymbol;
    public string Description;
    public bool IsComplete;

  }

}
