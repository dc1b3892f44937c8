using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Controller.OperationInvokers {

  /// <summary>
  /// Maps CDP data rows to DialectSymbolData instances.
  /// </summary>
  internal sealed class DialectSymbolDataMapper : EquatableType, IDataMapper<DialectSymbolData> {

    /// <summary>
    /// Creates new DialectSymbolData from the specified data row.
    /// </summary>
    /// <param name="dataRow">Data row that contains DialectSymbolData representation.</param>
    /// <returns>Dialect symbol-specific data instance.</returns>
    public DialectSymbolData Create(IDataRow dataRow) {
      // Any read or cast failure is logged and turned into Empty instead of being thrown, so one
      // bad row does not abort the subscription.
      try {
        QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");
        // Column order is fixed: 0 option type code, 1 strike, 2 dialect symbol.
        var optionTypeCode = dataRow.AsString(0);
        var strike = dataRow.AsInt32(1);
        var dialectSymbol = dataRow.AsString(2);
        var isCompleted = dataRow.IsCompleted;
        // Only "C" maps to Call; every other code, including null, becomes Put.
        var optionType = optionTypeCode == "C" ? OptionType.Call : OptionType.Put;
        return new DialectSymbolData(optionType, strike, dialectSymbol, isCompleted);
      } catch (ArgumentNullException ex) {
        Log.Error(ex, "[DialectSymbolDataMapper.Create] Argument is null: dataRow.");
      } catch (ArgumentOutOfRangeException ex) {
        Log.Error(ex, "[DialectSymbolDataMapper.Create] Error has occurred while getting data from the row: invalid index.");
      } catch (InvalidOperationException ex) {
        Log.Error(ex, "[DialectSymbolDataMapper.Create] Error has occurred while getting data from the row.");
      } catch (InvalidCastException ex) {
        Log.Error(ex, "[DialectSymbolDataMapper.Create] Error has occurred while getting data from the row: invalid cast.");
      }

      return Empty;
    }

    /// <summary>
    /// Gets an empty instance of the DialectSymbolData.
    /// </summary>
    public DialectSymbolData Empty {
      get { return DialectSymbolData.Empty; }
    }

  }

}
