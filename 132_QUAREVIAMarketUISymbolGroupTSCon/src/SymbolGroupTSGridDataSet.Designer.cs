namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
   public partial class SymbolGroupTSGridDataSet
   {
   }
}
