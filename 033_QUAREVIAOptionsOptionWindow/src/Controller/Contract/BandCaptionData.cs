/*
 * Immutable pairing of a band caption with the option calculation parameters shown for it. Both
 * values are set only through the constructors.
 */
using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {
  public sealed class BandCaptionData {

    /// <summary>
    /// Caption-only form that falls back to the shared empty parameter data.
    /// </summary>
    public BandCaptionData(string caption) : this(caption, OptionCalculationParameterData.Empty) { }

    public BandCaptionData(string caption, OptionCalculationParameterData optionCalculationParameterData) {
      Caption = caption;
      OptionCalculationParameterData = optionCalculationParameterData;
    }

    public string Caption { get; private set; }

    public OptionCalculationParameterData OptionCalculationParameterData { get; private set; }

  }

}
