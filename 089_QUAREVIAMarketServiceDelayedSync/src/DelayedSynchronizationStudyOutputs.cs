/*
 * Holds the output wrappers of one curve, matched by Name, with creation and updates handled by
 * the generic base.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  internal sealed class DelayedSynchronizationStudyOutputs : DelayedSynchronizationItemsBase<IStudyOutput, IDelayedSynchronizationItemBase<IStudyOutput>, DelayedSynchronizationStudyOutput> {
    public DelayedSynchronizationStudyOutputs(IEnumerable<IStudyOutput> superjacentStudyOutputs) {
      Initialize(superjacentStudyOutputs);
    }

    /// <summary>
    /// Outputs are keyed and matched by Name, unlike curves, which use Tag.
    /// </summary>
    protected override string GetKeyForItem(IStudyOutput item) {
      return item.Name!;
    }

    protected override DelayedSynchronizationStudyOutput CreateDelayedSynchronizationItem(IStudyOutput superjacentItem) {
      return new DelayedSynchronizationStudyOutput(superjacentItem);
    }

    protected override string GetSubjacentItemName(IStudyOutput subjacentItem) {
      return subjacentItem.Name!;
    }

    /// <summary>
    /// Outputs take no conditions flag, so the superjacent output is set directly.
    /// </summary>
    protected override void SetSuperjacentItem(DelayedSynchronizationStudyOutput item, IStudyOutput superjacentItem) {
      item.SetSuperjacentItem(superjacentItem);
    }
  }
}
