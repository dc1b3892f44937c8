/*
 * Returns the manager for a given ParametersManagerType.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IVisualParametersManagerProvider
  {
    IVisualParametersManager GetManager(ParametersManagerType managerType);
  }
}
