namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// An interface to set focus to object.
  /// </summary>
  public interface IFocusable
  {
    /// <summary>
    /// Implementers move input focus to themselves when this is called.
    /// </summary>
    void SetFocus();
  }
}
