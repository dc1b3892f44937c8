namespace QUAREVIA.Market.Service.VisualParametersContract
{
  /// <summary>
  /// Chooses which manager IVisualParametersManagerProvider returns.
  /// </summary>
  public enum ParametersManagerType
  {
    // Visual parameters manager
    VisualParametersManager,

    // FilteringParameters manager
    FilteringParametersManager
  }
}
