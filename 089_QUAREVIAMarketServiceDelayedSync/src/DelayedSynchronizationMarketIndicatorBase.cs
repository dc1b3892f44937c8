/*
 * Wraps one market indicator so consumers keep a single stable object while the backing indicator
 * is swapped. The wrapper holds either a superjacent indicator, which only supplies metadata, or a
 * subjacent one, whose value and ValueChanged events are forwarded; it counts as synchronized when
 * no superjacent is held. Values flow only when the wrapper is attached, synchronized and not in
 * progress. The subscribed flag records the consumer's request, so the subscription can be
 * restored when the state returns to subjacent. State switches raise ValueChanged so subscribers
 * re-read Value.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
  internal class DelayedSynchronizationMarketIndicatorBase<I, TValue> : IDelayedSynchronizationItemBase<I>, IMarketIndicator<TValue?>
    where I : class, IMarketIndicator<TValue?>
    where TValue : struct
  {
    private bool _isSubscribed;
    private bool _isInProgressState;
    private bool _isAttached;
    /// <summary>
    /// Normally at most one of these two fields is non-null, because each setter clears the other.
    /// </summary>
    protected I SubjacentIndicator;
    protected I SuperjacentIndicator;

    public DelayedSynchronizationMarketIndicatorBase(I superjacentIndicator)
    {
      // Starts unsynchronized and unattached, so Value stays null until SetSubjacentItem is
      // called.
      SubjacentIndicator = null;
      SuperjacentIndicator = QUAREVIAUtils.EnsureArgumentNotNull(superjacentIndicator, "superjacentIndicator");
    }

    #region IMarketIndicator<TValue?> interface implementation

    Guid IMarketIndicator<TValue?>.TypeId
    {
      get { return GetIndicator().TypeId; }
    }

    string IMarketIndicator<TValue?>.Name
    {
      get { return GetIndicator().Name; }
    }

    string IMarketIndicator<TValue?>.Title
    {
      get { return GetIndicator().Title; }
    }

    Color IMarketIndicator<TValue?>.Color
    {
      get { return GetIndicator().Color; }
    }

    ValueRequestState IMarketIndicator<TValue?>.ValueRequestState
    {
      get
      {
        // Before the first SetSubjacentItem, or after SwitchToUnattachedState, the state is
        // Undefined rather than InProgress.
        if (!_isAttached)
          return ValueRequestState.Undefined;

        if (isSynchronized() && !_isInProgressState)
          return SubjacentIndicator.ValueRequestState;

        return ValueRequestState.InProgress;
      }
    }

    TValue? IMarketIndicator<TValue?>.Value
    {
      get
      {
        if (!_isAttached)
          return null;

        if (isSynchronized() && !_isInProgressState)
          return SubjacentIndicator.Value;

        return null;
      }
    }

    void IMarketIndicator<TValue?>.SubscribeForValue()
    {
      // Forwards the subscription only once, and only while values are live. Otherwise only the
      // flag is set, and SwitchToSubjacentObjectState subscribes later.
      if (!_isSubscribed && _isAttached && isSynchronized() && !_isInProgressState)
      {
        subscribeEvent();
        subscribeIndicator();
      }

      _isSubscribed = true;
    }

    void IMarketIndicator<TValue?>.UnsubscribeFromValue()
    {
      if (_isAttached && isSynchronized() && !_isInProgressState)
      {
        unsubscribeEvent();
        unsubscribeIndicator();
      }

      // Clears the request even when nothing was forwarded, so a later switch back to subjacent
      // state does not resubscribe.
      _isSubscribed = false;
    }

    public event EventHandler ValueChanged;

    #endregion

    #region IDelayedSynchronizationItemBase interface implementation

    string IDelayedSynchronizationItemBase<I>.Name
    {
      get { return GetIndicator().Name; }
    }

    void IDelayedSynchronizationItemBase<I>.SetSubjacentItem(I subjacentItem)
    {
      // Leaves the in-progress flag as it was, so values stay hidden until
      // SwitchToSubjacentObjectState clears it.
      SubjacentIndicator = subjacentItem;
      SuperjacentIndicator = null;

      _isAttached = true;
    }

    void IDelayedSynchronizationItemBase<I>.SwitchToInProgressState()
    {
      _isInProgressState = true;

      // Detaches from the subjacent indicator but keeps _isSubscribed, so the later switch to
      // subjacent state can resubscribe. The event tells listeners that Value now reads null.
      if (_isSubscribed)
      {
        if (SubjacentIndicator != null)
        {
          unsubscribeEvent();
          unsubscribeIndicator();
        }

        invokeEvent();
      }
    }

    void IDelayedSynchronizationItemBase<I>.SwitchToUnattachedState()
    {
      // Requires a superjacent indicator, so while unattached all metadata comes from it.
      QUAREVIAUtils.Verify(SuperjacentIndicator != null, "Wrapper shall use superjacent object when in attached state.");

      _isAttached = false;
      _isInProgressState = false;
    }

    void IDelayedSynchronizationItemBase<I>.SwitchToSubjacentObjectState()
    {
      _isInProgressState = false;

      if (_isSubscribed)
      {
        // The null check is needed because SetSuperjacentItem leaves the subjacent reference
        // cleared.
        if (SubjacentIndicator != null)
        {
          subscribeEvent();
          subscribeIndicator();
        }

        invokeEvent();
      }
    }

    #endregion

    public void SetSuperjacentItem(I superjacentItem)
    {
      // Order matters. The superjacent is stored first, so handlers of the event raised below
      // already see the wrapper as unsynchronized and read a null Value. Unsubscribing must happen
      // while the subjacent reference is still set.
      SuperjacentIndicator = superjacentItem;

      if (_isSubscribed && SubjacentIndicator != null)
      {
        unsubscribeEvent();
        unsubscribeIndicator();
        invokeEvent();
      }

      SubjacentIndicator = null;
    }

    protected I GetIndicator()
    {
      // Example: after SetSubjacentItem(x) the superjacent is null, so x is returned; after
      // SetSuperjacentItem(y), y is returned.
      return isSynchronized() ? SubjacentIndicator : SuperjacentIndicator;
    }

    private bool isSynchronized()
    {
      return SuperjacentIndicator == null;
    }

    private void subscribeIndicator()
    {
      SubjacentIndicator.SubscribeForValue();
    }

    private void unsubscribeIndicator()
    {
      SubjacentIndicator.UnsubscribeFromValue();
    }

    private void subscribeEvent()
    {
      SubjacentIndicator.ValueChanged += onValueChanged;
    }

    private void unsubscribeEvent()
    {
      SubjacentIndicator.ValueChanged -= onValueChanged;
    }

    private void invokeEvent()
    {
      EventsHelper.InvokeEventHandler(ValueChanged, this, EventArgs.Empty);
    }

    private void onValueChanged(object sender, EventArgs e)
    {
      // Passes the subjacent indicator's sender on unchanged, unlike invokeEvent, which passes
      // this wrapper.
      EventsHelper.InvokeEventHandler(ValueChanged, sender, e);
    }
  }
}
