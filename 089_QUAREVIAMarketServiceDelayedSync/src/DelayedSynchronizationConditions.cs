/*
 * Keeps a collection of condition wrappers keyed by condition name. It supplies the
 * condition-specific hooks the generic base needs: how to wrap a condition, how to read its name
 * for matching, and how to rebind a wrapper to a new superjacent condition. Conditions can also be
 * added one at a time, replaced as a whole, or removed by name.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
  internal sealed class DelayedSynchronizationConditions : DelayedSynchronizationItemsBase<ICondition, IDelayedSynchronizationItemBase<ICondition>, DelayedSynchronizationCondition>
  {
    public DelayedSynchronizationConditions(IEnumerable<ICondition> superjacentConditions)
    {
      Initialize(superjacentConditions);
    }

    public void AddCondition(ICondition superjacentCondition)
    {
      // Rejects a condition that is already wrapped, so wrappers never nest.
      QUAREVIAUtils.Verify(!(superjacentCondition is IDelayedSynchronizationCondition), "Can't set wrapper in wrapper.");

      // The new wrapper starts unattached, with only its superjacent condition set.
      var item = new DelayedSynchronizationCondition(superjacentCondition);
      Items.Add(item);
    }

    public void ReplaceConditions(IList<ICondition> superjacentConditions)
    {
      // Wrappers whose name matches an incoming condition are reused and rebound. Unmatched
      // incoming names get new wrappers, and wrappers with no incoming match are dropped.
      SetSuperjacentItems(superjacentConditions);
    }

    public bool RemoveCondition(string conditionName)
    {
      return Remove(conditionName);
    }

    protected override string GetKeyForItem(ICondition item)
    {
      // The name is the collection key, which is what RemoveCondition passes to the base Remove.
      return item.Name;
    }

    protected override DelayedSynchronizationCondition CreateDelayedSynchronizationItem(ICondition superjacentItem)
    {
      return new DelayedSynchronizationCondition(superjacentItem);
    }

    protected override string GetSubjacentItemName(ICondition subjacentItem)
    {
      return subjacentItem.Name;
    }

    protected override void SetSuperjacentItem(DelayedSynchronizationCondition item, ICondition superjacentItem)
    {
      item.SetSuperjacentItem(superjacentItem);
    }
  }
}
