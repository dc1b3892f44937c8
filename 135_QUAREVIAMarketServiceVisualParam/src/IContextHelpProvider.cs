/*
 * Exposes a help identifier that may be null.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IContextHelpProvider
  {
    int? HelpId { get; }
  }
}
