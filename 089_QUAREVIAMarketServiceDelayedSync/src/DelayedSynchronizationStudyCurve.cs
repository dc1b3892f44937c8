/*
 * Wraps a study curve so that reads go to whichever of two curves is current (the superjacent one
 * if set, otherwise the subjacent one), while conditions and outputs are served from the wrapper's
 * own child collections. Create wraps a superjacent curve and subscribes to that curve's observer,
 * if the register returns one. SetSubjacentItem and SetSuperjacentItem swap the target curve,
 * re-point both child collections and replace the observer. An ObjectStateChanged event re-syncs
 * only the outputs from the current curve. The three Switch methods forward the state change to
 * both child collections; the unattached and subjacent-object switches also drop or renew the
 * observer subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  internal sealed class DelayedSynchronizationStudyCurve : IDelayedSynchronizationItemBase<IStudyCurve>, IStudyCurve {
    /// <summary>
    /// After the constructor and after each Set method, exactly one of these two fields is
    /// non-null: each Set method clears the other field, and getStudyCurve relies on this.
    /// </summary>
    private IStudyCurve? _subjacentStudyCurve;
    private IStudyCurve? _superjacentStudyCurve;
    private readonly DelayedSynchronizationConditions _conditions;
    private readonly DelayedSynchronizationStudyOutputs _studyOutputs;
    private readonly IStudyEngineObjectObserverRegister<IStudyCurve>? _studyCurveObserverRegister;
    /// <summary>
    /// Observer of the current curve. It is null when no register was given or the register returns
    /// none, and every subscribe or unsubscribe step then does nothing.
    /// </summary>
    private IStudyEngineObjectObserver? _studyCurveObserver;

    /// <summary>
    /// Private because the constructor only fetches the observer; Create performs the first
    /// subscription.
    /// </summary>
    private DelayedSynchronizationStudyCurve(IStudyCurve superjacentStudyCurve, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister) {
      _subjacentStudyCurve = null;
      _superjacentStudyCurve = QUAREVIAUtils.EnsureArgumentNotNull(superjacentStudyCurve, nameof (superjacentStudyCurve));
      _studyCurveObserverRegister = studyCurveObserverRegister;
      _conditions = new DelayedSynchronizationConditions(superjacentStudyCurve.Conditions);
      _studyOutputs = new DelayedSynchronizationStudyOutputs(superjacentStudyCurve.StudyOutputs);
      // The observer is stored here but not yet subscribed.
      _studyCurveObserver = getStudyCurveObserver(superjacentStudyCurve);
    }

    string IStudyCurve.Name {
      get {
        return getStudyCurve().Name;
      }
    }

    public string? Tag {
      get {
        return getStudyCurve().Tag;
      }
    }

    bool IStudyCurve.IsSwitchedOff {
      get {
        return getStudyCurve().IsSwitchedOff;
      }
    }

    bool IStudyCurve.IsHidden {
      get {
        return getStudyCurve().IsHidden;
      }
    }

    Color IStudyCurve.Color {
      get {
        return getStudyCurve().Color;
      }
    }

    public bool HasColors {
      get {
        return getStudyCurve().HasColors;
      }
    }

    /// <summary>
    /// Returns the wrapper collection rather than the current curve's outputs, so callers receive
    /// wrapped outputs that survive a change of target curve.
    /// </summary>
    IMarketIndicators<IStudyOutput> IStudyCurve.StudyOutputs {
      get {
        return _studyOutputs;
      }
    }

    IMarketIndicators<ICondition> IStudyCurve.Conditions {
      get {
        return _conditions;
      }
    }

    bool IStudyCurve.CanAddCondition {
      get {
        return getStudyCurve().CanAddCondition;
      }
    }

    bool IStudyCurve.CanBeUnderlyingForStudy {
      get {
        return getStudyCurve().CanBeUnderlyingForStudy;
      }
    }

    void IStudyCurve.AddConditionClone(ICondition condition) {
      // Conditions passed in must be plain ones; an already wrapped condition is rejected before
      // it reaches the collection.
      QUAREVIAUtils.Verify(!(condition is DelayedSynchronizationCondition), "Can't set wrapper in wrapper.");
      _conditions.AddCondition(condition);
    }

    void IStudyCurve.ReplaceConditions(IList<ICondition> conditions) {
      _conditions.ReplaceConditions(conditions);
      // Unlike adding or removing a single condition, replacing the whole list also moves both
      // child collections to the in-progress state.
      SwitchToInProgressState();
    }

    bool IStudyCurve.RemoveCondition(string conditionName) {
      return _conditions.RemoveCondition(conditionName);
    }

    void IStudyCurve.SetConditionColor(string conditionName, Color color) {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    void IStudyCurve.SetOutputColor(string outputName, Color color) {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    string IDelayedSynchronizationItemBase<IStudyCurve>.Name {
      get {
        return getStudyCurve().Name;
      }
    }

    void IDelayedSynchronizationItemBase<IStudyCurve>.SetSubjacentItem(IStudyCurve subjacentStudyCurve) {
      // Detaching must happen before the field is overwritten; otherwise the handler stays
      // attached to the old curve's observer and keeps re-syncing outputs from events of a curve
      // no longer wrapped.
      unsubscribeAndReleaseObserver();
      _subjacentStudyCurve = subjacentStudyCurve;
      _superjacentStudyCurve = null;
      _conditions.SetSubjacentItems(subjacentStudyCurve.Conditions);
      _studyOutputs.SetSubjacentItems(subjacentStudyCurve.StudyOutputs);
      // Not subscribed here: the handler is attached only when SwitchToSubjacentObjectState runs.
      _studyCurveObserver = getStudyCurveObserver(subjacentStudyCurve);
    }

    public void SwitchToInProgressState() {
      _conditions.SwitchToInProgressState();
      _studyOutputs.SwitchToInProgressState();
    }

    public void SwitchToUnattachedState() {
      _conditions.SwitchToUnattachedState();
      _studyOutputs.SwitchToUnattachedState();
      // An unattached wrapper stops reacting to curve changes but keeps its observer, so a later
      // subscribe can reattach the same one.
      unsubscribeFromObserver();
    }

    void IDelayedSynchronizationItemBase<IStudyCurve>.SwitchToSubjacentObjectState() {
      _conditions.SwitchToSubjacentObjectState();
      _studyOutputs.SwitchToSubjacentObjectState();
      // Each call adds one more handler, so calls must alternate with an unsubscribe or each event
      // triggers a duplicated output re-sync.
      subscribeToObserver();
    }

    public static DelayedSynchronizationStudyCurve Create(IStudyCurve superjacentStudyCurve, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister) {
      DelayedSynchronizationStudyCurve dynamicIndicator = new DelayedSynchronizationStudyCurve(superjacentStudyCurve, studyCurveObserverRegister);
      dynamicIndicator.subscribeToObserver();
      return dynamicIndicator;
    }

    public void SetSuperjacentItem(IStudyCurve superjacentStudyCurve, bool needToSetConditions) {
      unsubscribeAndReleaseObserver();
      _subjacentStudyCurve = null;
      _superjacentStudyCurve = superjacentStudyCurve;
      // With false, the conditions keep their current items and only the outputs are re-pointed to
      // the new curve.
      if (needToSetConditions) {
        _conditions.SetSuperjacentItems(superjacentStudyCurve.Conditions);
      }

      _studyOutputs.SetSuperjacentItems(superjacentStudyCurve.StudyOutputs);
      _studyCurveObserver = getStudyCurveObserver(superjacentStudyCurve);
      // Unlike SetSubjacentItem, this subscribes at once, because no later state switch follows
      // for the superjacent case.
      subscribeToObserver();
    }

    /// <summary>
    /// The superjacent curve wins. The null-forgiving return assumes the one-field-set rule noted
    /// on the fields.
    /// </summary>
    private IStudyCurve getStudyCurve() {
      if (_superjacentStudyCurve != null) {
        return _superjacentStudyCurve;
      }

      return _subjacentStudyCurve!;
    }

    /// <summary>
    /// Only outputs are rebuilt, because the curve's output set can change on its own; conditions
    /// are left as they are. At most one of the two branches runs, given that only one curve field
    /// is set.
    /// </summary>
    private void onStudyCurveChanged(object? sender, EventArgs e) {
      if (_subjacentStudyCurve != null) {
        _studyOutputs.SetSubjacentItems(_subjacentStudyCurve.StudyOutputs);
      }

      if (_superjacentStudyCurve != null) {
        _studyOutputs.SetSuperjacentItems(_superjacentStudyCurve.StudyOutputs);
      }
    }

    private void unsubscribeAndReleaseObserver() {
      unsubscribeFromObserver();
      _studyCurveObserver = null;
    }

    private IStudyEngineObjectObserver? getStudyCurveObserver(IStudyCurve studyCurve) {
      return _studyCurveObserverRegister?.GetStudyEngineObjectObserver(studyCurve);
    }

    private void subscribeToObserver() {
      if (_studyCurveObserver != null) {
        _studyCurveObserver.ObjectStateChanged += new EventHandler<EventArgs>(onStudyCurveChanged);
      }
    }

    private void unsubscribeFromObserver() {
      if (_studyCurveObserver != null) {
        // Removal works with a fresh delegate because delegates for the same method on the same
        // instance compare equal.
        _studyCurveObserver.ObjectStateChanged -= new EventHandler<EventArgs>(onStudyCurveChanged);
      }
    }
  }
}
