using System;
using System.Data;

namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
   /// <summary>
   /// The data set behind the time-and-sales grid: one table of trades.
   /// </summary>
   public partial class SymbolGroupTSGridDataSet : DataSet
   {
      private readonly TradesDataTable _tableTrades;

      public SymbolGroupTSGridDataSet()
      {
         DataSetName = "SymbolGroupTSGridDataSet";
         _tableTrades = new TradesDataTable();
         Tables.Add(_tableTrades);
      }

      /// <summary>
      /// The trades shown by the grid, bound by its binding source as data member "Trades".
      /// </summary>
      public TradesDataTable Trades
      {
         get { return _tableTrades; }
      }
   }
}
