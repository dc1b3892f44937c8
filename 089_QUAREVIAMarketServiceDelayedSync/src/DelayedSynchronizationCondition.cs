/*
 * Exposes a condition through the generic indicator wrapper, with bool values. The wrapped
 * condition, its shape index and its parameter snapshot are all read from whichever condition the
 * wrapper currently holds.
 */
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
  internal sealed class DelayedSynchronizationCondition : DelayedSynchronizationMarketIndicatorBase<ICondition, bool>, IDelayedSynchronizationCondition
  {
    public DelayedSynchronizationCondition(ICondition superjacentCondition)
      : base(superjacentCondition)
    {
    }

    #region IDelayedSynchronizationCondition interface implementation

    ICondition IDelayedSynchronizationCondition.GetCondition()
    {
      return GetIndicator();
    }

    #endregion

    #region ICondition interface implementation

    int ICondition.ShapeIndex
    {
      get { return GetIndicator().ShapeIndex; }
    }

    Parameters ICondition.GetParametersSnapshot()
    {
      // Uses the subjacent condition when one is set, otherwise the superjacent one. Each base
      // setter clears the other reference, so this normally picks the same object as GetIndicator.
      return SubjacentIndicator == null ? SuperjacentIndicator.GetParametersSnapshot() : SubjacentIndicator.GetParametersSnapshot();
    }

    #endregion
  }
}
