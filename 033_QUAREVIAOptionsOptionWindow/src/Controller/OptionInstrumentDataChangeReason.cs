namespace QUAREVIA.Options.OptionWindow.Controller {
  
  /// <summary>
  /// Specifies the reason for instrument data change.
  /// </summary>
  public enum OptionInstrumentDataChangeReason
  {
    /// <summary>
    /// Data changed in response to option series' proposed symbol set.
    /// </summary>
    ProposedSymbolSet,

    /// <summary>
    /// Data changed in response to option series' proposed symbol deserialization.
    /// </summary>
    ProposedSymbolDeserilazied,

    /// <summary>
    /// Data changed in response to option series' symbol removal.
    /// </summary>
    SymbolRemoved,

    /// <summary>
    /// Data changed due to other reasons (e.g. deserialization, monthly pruning rotation etc.)
    /// </summary>
    External
  }

}
