/*
 * Decides whether a given value, of any type, matches.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IMatcher
  {
    bool IsMatch(object valueObject);
  }
}
