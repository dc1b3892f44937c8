/*
 * Copies parameters from one context and merges them into another, shows the dialog, and attaches
 * or detaches context holders to it.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IVisualParametersManager
  {
    IMetadataProvider MetadataProvider { get; }

    bool HasCopiedParameters { get; }

    void Copy(IVisualParametersContext context);

    VisualParameters MergeCopiedParameters(IVisualParametersContext context);

    void ShowDialog();

    void AttachToDialog(IVisualParametersContextHolder contextHolder);

    void DetachFromDialog(IVisualParametersContextHolder contextHolder);
  }
}
