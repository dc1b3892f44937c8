/*
 * A typed view of one row of TradesDataTable. Each property reads or writes the owning table's
 * matching column and casts the value. A column left unset holds DBNull, and its getter's cast
 * then throws InvalidCastException, so set the fields before reading them.
 */
using System;
using System.Data;

namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
   public partial class SymbolGroupTSGridDataSet
   {
      /// <summary>
      /// A trade in the trades table.
      /// </summary>
      public class TradesRow : DataRow
      {
         private readonly TradesDataTable _tableTrades;

         internal TradesRow(DataRowBuilder builder)
            : base(builder)
         {
            // The table is cached once; the column properties of this table are the keys used by
            // every accessor below.
            _tableTrades = (TradesDataTable)Table;
         }

         public long Id
         {
            // Id has no setter: its value comes from the table's auto-increment column.
            get { return (long)this[_tableTrades.IdColumn]; }
         }

         public string DisplayVolume
         {
            get { return (string)this[_tableTrades.VolumeColumn]; }
            set { this[_tableTrades.VolumeColumn] = value; }
         }

         public string Contract
         {
            get { return (string)this[_tableTrades.ContractColumn]; }
            set { this[_tableTrades.ContractColumn] = value; }
         }

         public string DisplayPrice
         {
            get { return (string)this[_tableTrades.DisplayPriceColumn]; }
            set { this[_tableTrades.DisplayPriceColumn] = value; }
         }

         public DateTime Time
         {
            get { return (DateTime)this[_tableTrades.TimeColumn]; }
            set { this[_tableTrades.TimeColumn] = value; }
         }

         public byte Side
         {
            get { return (byte)this[_tableTrades.SideColumn]; }
            set { this[_tableTrades.SideColumn] = value; }
         }
      }
   }
}
