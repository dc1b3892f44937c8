/*
 * Wraps one study output and forwards its visibility flags to whichever output the base class
 * currently returns from GetIndicator.
 */
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  internal sealed class DelayedSynchronizationStudyOutput : DelayedSynchronizationMarketIndicatorBase<IStudyOutput, FormattedExpressionData>, IStudyOutput, IMarketIndicator<FormattedExpressionData?> {
    public DelayedSynchronizationStudyOutput(IStudyOutput superjacentStudyOutput)
      : base(superjacentStudyOutput) {
    }

    bool IStudyOutput.IsVisible {
      get {
        return GetIndicator().IsVisible;
      }
    }

    bool IStudyOutput.CanBeVisible {
      get {
        return GetIndicator().CanBeVisible;
      }
    }
  }
}
