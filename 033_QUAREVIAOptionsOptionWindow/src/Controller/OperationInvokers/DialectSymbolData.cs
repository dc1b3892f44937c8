using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

using QUAREVIA.Options.OptionWindow.Domain;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Controller.OperationInvokers {

  /// <summary>
  /// Represents auxiliary dialect symbol-specific data.
  /// </summary>
  internal sealed class DialectSymbolData {

    /// <summary>
    /// Instances are immutable; IsCompleted comes from the source row and tells whether the data
    /// has finished loading.
    /// </summary>
    public DialectSymbolData(OptionType optionType, int strike, string dialectSymbol, bool isCompleted) {
      OptionType = optionType;
      Strike = strike;
      DialectSymbol = dialectSymbol;
      IsCompleted = isCompleted;
    }

    /// <summary>
    /// Option type.
    /// </summary>
    public OptionType OptionType { get; private set; }

    /// <summary>
    /// Strike.
    /// </summary>
    public int Strike { get; private set; }

    /// <summary>
    /// Dialect symbol.
    /// </summary>
    public string DialectSymbol { get; private set; }

    /// <summary>
    /// Indicates whether dialect symbol is fully loaded.
    /// True - all data loaded, false - otherwise.
    /// </summary>
    public bool IsCompleted { get; private set; }

    public override string ToString() {
      return new ToStringUtility(typeof(DialectSymbolData)).Append("OptionType", OptionType).Append("Strike", Strike).Append("DialectSymbol", DialectSymbol).Append("IsCompleted", IsCompleted).ToString();
    }

    /// <summary>
    /// Represents an empty dialect symbol-specific data.
    /// </summary>
    public static readonly DialectSymbolData Empty = new DialectSymbolData(OptionType.Call, Constants.INVALID_STRIKE, string.Empty, true);

  }

}
