namespace QUAREVIA.Market.Service.VisualParametersContract
{
  /// <summary>
  /// Persisted as a byte after the conditions, so existing values must keep their numbers.
  /// </summary>
  public enum DataType : byte
  {
    None = 0,
    Double,
    Bool,
    String,
    DateTime
  }
}
