using System.Collections.Generic;

using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract {

  /// <summary>
  /// Provides data inherent to generation of option metadata: option metadata generation status, month, symbols.
  /// </summary>
  internal interface IOptionMetadataContext {

    /// <summary>
    /// Gets option metadata generation status.
    /// </summary>
    OptionDataRequestStatus OptionDataRequestStatus { get; }

    /// <summary>
    /// Gets currently selected option metadata month.
    /// </summary>
    /// <returns>Month specification instance.</returns>
    MonthSpecification GetSelectedMonthSpec();

    /// <summary>
    /// Gets all available option metadata symbol specifications: strike and option type.
    /// </summary>
    /// <returns>Symbol specification instances.</returns>
    IEnumerable<SymbolSpecification> GetSymbolSpecifications();
  }

}
