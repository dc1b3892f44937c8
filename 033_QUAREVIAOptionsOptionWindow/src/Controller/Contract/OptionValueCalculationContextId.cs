/*
 * Value-style key made of a year code, a month code and an option type, all set once in the
 * constructor. Equals compares all three fields and GetHashCode folds the same three, so equal ids
 * hash alike and the type can key dictionaries and sets.
 */
using System;

using QUAREVIA.Framework.Core.Utility;

using QUAREVIA.Options.Domain.Data;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  /// <summary>
  /// Represents a uniq identifier of a OptionPricingContextHolder.
  /// </summary>
  public sealed class OptionValueCalculationContextId : IEquatable<OptionValueCalculationContextId> {

    /// <summary>
    /// Instantiates a new instance of OptionValueCalculationContextId.
    /// </summary>
    /// <param name="yearCode">Year code.</param>
    /// <param name="monthCode">Month code.</param>
    /// <param name="optionType">Option type.</param>
    public OptionValueCalculationContextId(int yearCode, string monthCode, OptionType optionType) {
      YearCode = yearCode;
      MonthCode = monthCode;
      OptionType = optionType;
    }

    public int YearCode { get; private set; }
    
    public string MonthCode { get; private set; }
    
    public OptionType OptionType { get; private set; }
    
    public bool Equals(OptionValueCalculationContextId other) {
      if (other == null) {
        return false;
      }

      if (ReferenceEquals(this, other)) {
        return true;
      }

      // MonthCode uses string equality, so two null month codes count as equal.
      return (YearCode == other.YearCode) && (MonthCode == other.MonthCode) && (OptionType == other.OptionType);
    }

    public override bool Equals(object obj) {
      // Any object that is not an OptionValueCalculationContextId becomes null here and so
      // compares unequal.
      return Equals(obj as OptionValueCalculationContextId);
    }

    public override int GetHashCode() {
      // Chains the hash from SEED through YearCode, MonthCode and OptionType, matching the fields
      // Equals compares.
      return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, YearCode), MonthCode), OptionType);
    }

  }

}
