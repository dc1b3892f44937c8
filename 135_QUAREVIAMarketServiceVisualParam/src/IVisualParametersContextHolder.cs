/*
 * Supplies the selected context, raises an event when it changes, and applies parameters to a
 * context, optionally as a preview.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IVisualParametersContextHolder
  {
    event EventHandler<EventArgs> SelectedContextChanged;

    IVisualParametersContext GetSelectedContext();

    void Apply(IVisualParametersContext context, VisualParameters parameters, bool isPreviewMode);
  }
}
