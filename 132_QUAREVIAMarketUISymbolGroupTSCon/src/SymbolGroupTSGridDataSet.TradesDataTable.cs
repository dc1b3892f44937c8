/*
 * A typed DataTable of trades. The constructor builds six columns with a non-null, unique,
 * auto-incrementing long Id as primary key. The row-factory overrides make every row the table
 * creates a TradesRow, which reads and writes its fields through the internal column properties.
 * Rows are made with NewTradesRow, filled, and then added with AddTradesRow. Count counts only
 * rows that have been added.
 */
using System;
using System.Data;

namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
   public partial class SymbolGroupTSGridDataSet
   {
      /// <summary>
      /// The trades table. Id numbers the rows in the order they are added; the grid sorts on it.
      /// </summary>
      public class TradesDataTable : DataTable
      {
         private readonly DataColumn _columnId;
         private readonly DataColumn _columnVolume;
         private readonly DataColumn _columnContract;
         private readonly DataColumn _columnDisplayPrice;
         private readonly DataColumn _columnTime;
         private readonly DataColumn _columnSide;

         public TradesDataTable()
         {
            TableName = "Trades";
            _columnId = new DataColumn("Id", typeof(long));
            // With the default seed of 0 and step of 1, the rows get Id 0, 1, 2 and so on, in the
            // order they are created.
            _columnId.AutoIncrement = true;
            _columnId.AllowDBNull = false;
            _columnId.Unique = true;
            // The grid's volume column is bound to "Volume"; rows fill it through DisplayVolume.
            _columnVolume = new DataColumn("Volume", typeof(string));
            _columnContract = new DataColumn("Contract", typeof(string));
            _columnDisplayPrice = new DataColumn("DisplayPrice", typeof(string));
            _columnTime = new DataColumn("Time", typeof(DateTime));
            _columnSide = new DataColumn("Side", typeof(byte));
            Columns.AddRange(new[] { _columnId, _columnVolume, _columnContract, _columnDisplayPrice, _columnTime, _columnSide });
            // The primary key lets Rows.Find look a row up by Id. With Unique set, adding a row
            // whose Id is already in the table throws a ConstraintException.
            PrimaryKey = new[] { _columnId };
         }

         public int Count
         {
            get { return Rows.Count; }
         }

         internal DataColumn IdColumn
         {
            get { return _columnId; }
         }

         internal DataColumn VolumeColumn
         {
            get { return _columnVolume; }
         }

         internal DataColumn ContractColumn
         {
            get { return _columnContract; }
         }

         internal DataColumn DisplayPriceColumn
         {
            get { return _columnDisplayPrice; }
         }

         internal DataColumn TimeColumn
         {
            get { return _columnTime; }
         }

         internal DataColumn SideColumn
         {
            get { return _columnSide; }
         }

         public TradesRow NewTradesRow()
         {
            return (TradesRow)NewRow();
         }

         public void AddTradesRow(TradesRow row)
         {
            Rows.Add(row);
         }

         /// <summary>
         /// GetRowType and NewRowFromBuilder must agree on TradesRow. NewRow builds every row
         /// through NewRowFromBuilder, which is why the cast in NewTradesRow holds.
         /// </summary>
         protected override Type GetRowType()
         {
            return typeof(TradesRow);
         }

         protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
         {
            return new TradesRow(builder);
         }
      }
   }
}
