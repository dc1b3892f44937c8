/*
 * Describes one target of visual parameters by its captions, with its current and default
 * parameters; contexts can be compared for equality.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public interface IVisualParametersContext : IEquatable<IVisualParametersContext>
  {
    string LongCaption { get; }

    string ShortCaption { get; }

    VisualParameters Parameters { get; }

    VisualParameters DefaultParameters { get; }
  }
}
