/*
 * Caption and tooltip text shown for a parameter or group.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IVisualParametersMetadata
  {
    string Caption { get; }
    string ToolTip { get; }
  }
}
