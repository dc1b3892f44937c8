/*
 * Names each external command kind; the container stores its integer value to choose which class
 * to rebuild when reading.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
  /// <summary> External command type. </summary>
  public enum ExternalCommandType
  {
    /// <summary>
    /// Values count up from zero in declaration order, so reordering would change how stored
    /// commands deserialize.
    /// </summary>
    ChangeGlobalRecalculationMode,
    AddSymbols,
    ApplySymbol,
    MergeStudyManager,
    ApplyVisualParameters,
    SetGatewayAccount,
  }
}
