/*
 * Generic base for a collection of wrappers. It builds one wrapper per superjacent item and
 * rebinds the collection to a new list of superjacent or subjacent items, reusing wrappers matched
 * by name. It also fans each state switch out to every wrapper in the collection. Subclasses
 * supply how to create a wrapper, how to name an item and how to rebind a wrapper to a superjacent
 * item.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.StudyEngine;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
  internal abstract class DelayedSynchronizationItemsBase<IItem, IDelayedSynchronizationItem, TItem> : MarketIndicators<IItem>
    where IItem : class
    where IDelayedSynchronizationItem : IDelayedSynchronizationItemBase<IItem>
    where TItem : IItem, IDelayedSynchronizationItem
  {
    protected abstract TItem CreateDelayedSynchronizationItem(IItem superjacentItem);
    protected abstract string GetSubjacentItemName(IItem subjacentItem);
    protected abstract void SetSuperjacentItem(TItem item, IItem superjacentItem);

    protected void Initialize(IEnumerable<IItem> superjacentItems)
    {
      // A null sequence is rejected before any wrapper is created.
      QUAREVIAUtils.VerifyArgumentNotNull(superjacentItems, "superjacentItems");

      foreach (var superjacentItem in superjacentItems)
      {
        var item = CreateDelayedSynchronizationItem(superjacentItem);
        Add(item);
      }
    }

    protected virtual void SetSubjacentItem(TItem item, IItem subjacentItem)
    {
      item.SetSubjacentItem(subjacentItem);
    }

    public void SetSubjacentItems(IMarketIndicators<IItem> subjacentItems)
    {
      setItems(subjacentItems, false);
    }

    public void SetSuperjacentItems(IEnumerable<IItem> superjacentItems)
    {
      setItems(superjacentItems, true);
    }

    public void SwitchToInProgressState()
    {
      // The cast holds because every element is added as a TItem wrapper by the add paths here.
      foreach (var item in Items)
        ((TItem) item).SwitchToInProgressState();
    }

    public void SwitchToUnattachedState()
    {
      foreach (var item in Items)
        ((TItem) item).SwitchToUnattachedState();
    }

    public void SwitchToSubjacentObjectState()
    {
      foreach (var item in Items)
        ((TItem) item).SwitchToSubjacentObjectState();
    }

    /// <summary>
    /// Rebuilds the contents in the order of the incoming items. Example: with wrappers for A and B
    /// and incoming B and C, B's wrapper is kept and rebound, a new wrapper is made for C, and A's
    /// wrapper is dropped.
    /// </summary>
    private void setItems(IEnumerable<IItem> items, bool setSuperjacent)
    {
      // The snapshot is taken before Clear so existing wrappers can still be found and reused.
      var oldItems = new List<IItem>(this);
      Clear();

      foreach (var superjacentItem in items)
      {
        QUAREVIAUtils.Verify(!(superjacentItem is IDelayedSynchronizationItem), "Can't set wrapper in wrapper.");

        // Matching is by name. oldItems is never trimmed, so two incoming items with the same name
        // would both find the same wrapper.
        var item = oldItems.Find(delegate(IItem i)
                                   {
                                     return GetSubjacentItemName(i) == GetSubjacentItemName(superjacentItem);
                                   });

        if (item == null)
          item = CreateDelayedSynchronizationItem(superjacentItem);
        else
        {
          if (setSuperjacent)
            SetSuperjacentItem((TItem)item, superjacentItem);
          else
            SetSubjacentItem((TItem)item, superjacentItem);
        }

        Add(item);
      }
    }
  }
}
