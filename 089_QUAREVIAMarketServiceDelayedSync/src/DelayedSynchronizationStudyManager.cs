/*
 * Mirrors a superjacent study manager with wrapper studies and answers symbol and chart
 * specification from locally stored values until it switches to a subjacent manager assigned
 * later. The constructor wraps every superjacent study, links the wrappers to their underlying
 * wrappers by tag, then finds the root wrapper. ReplaceSymbol and ReplaceChartSpecification only
 * store the new value and put every wrapper in the in-progress state.
 * SwitchToSubjacentStudyManager needs SubjacentStudyManager set first: it clears the stored values
 * so reads fall through to that manager, then reattaches each wrapper by tag or marks it
 * unattached. Disposing disposes only the subjacent manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  internal sealed class DelayedSynchronizationStudyManager : IDelayedSynchronizationStudyManager, IStudyManager, IDisposable {
    /// <summary>
    /// Holds only DelayedSynchronizationStudy instances: the superjacent studies in their order,
    /// then clones added later; the casts in the foreach loops rely on this.
    /// </summary>
    private readonly List<IStudy> _studies;
    private readonly IStudy _rootStudy;
    private IStudyManager? _subjacentStudyManager;
    private readonly IStudyManager _superjacentStudyManager;
    /// <summary>
    /// A non-null value is returned in preference to the subjacent manager's symbol; it is nulled
    /// on the switch and can be set again by ReplaceSymbol.
    /// </summary>
    private string? _superjacentSymbol;
    private IChartSpecification? _superjacentChartSpecification;
    private readonly IStudyEngineObjectObserverRegister<IStudyCurve>? _studyCurveObserverRegister;
    /// <summary>
    /// Set only by the deserialization constructor and cleared on the switch.
    /// </summary>
    private IStudyManagerDeserializationData? _deserializationData;

    public DelayedSynchronizationStudyManager(IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification, IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister)
      : this(superjacentStudyManager, superjacentChartSpecification, deserializationData.Symbol, studyCurveObserverRegister) {
      _deserializationData = QUAREVIAUtils.EnsureArgumentNotNull(deserializationData, nameof (deserializationData));
    }

    public DelayedSynchronizationStudyManager(IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification, string superjacentSymbol, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister) {
      QUAREVIAUtils.VerifyArgumentNotNull(superjacentStudyManager, nameof (superjacentStudyManager));
      QUAREVIAUtils.VerifyArgumentNotNull(superjacentChartSpecification, nameof (superjacentChartSpecification));
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(superjacentSymbol, nameof (superjacentSymbol));
      // Wrapping a wrapper is refused, so the superjacent manager is always a plain manager.
      QUAREVIAUtils.Verify(!(superjacentStudyManager is DelayedSynchronizationStudyManager), "Can't create wrapper for wrapper.");
      _studyCurveObserverRegister = studyCurveObserverRegister;
      _studies = new List<IStudy>();
      // Must run before the next line, because GetStudyByTag searches the _studies list that this
      // call fills.
      createDelayedSynchronizationStudies(superjacentStudyManager);
      // The null-forgiving operator assumes the superjacent root study also appears in its Studies
      // list, so a wrapper with its tag exists.
      _rootStudy = GetStudyByTag(superjacentStudyManager.RootStudy.Tag)!;
      _subjacentStudyManager = null;
      _superjacentStudyManager = superjacentStudyManager;
      _superjacentSymbol = superjacentSymbol;
      _superjacentChartSpecification = superjacentChartSpecification;
    }

    IStudyManager? IDelayedSynchronizationStudyManager.SubjacentStudyManager {
      get {
        return _subjacentStudyManager;
      }

      set {
        QUAREVIAUtils.Verify(!(value is DelayedSynchronizationStudyManager), "Can't set wrapper in wrapper.");
        _subjacentStudyManager = value;
      }
    }

    public IStudyManager SuperjacentStudyManager {
      get {
        return _superjacentStudyManager;
      }
    }

    public IStudyManagerDeserializationData? DeserializationData {
      get {
        return _deserializationData;
      }
    }

    /// <summary>
    /// The cast holds because _rootStudy was taken from _studies, which contains only wrappers.
    /// </summary>
    public void SetSuperjacentRootStudy(IStudy superjacentStudy, bool needToSetConditions) {
      ((DelayedSynchronizationStudy) _rootStudy).SetSuperjacentRootStudy(superjacentStudy, needToSetConditions);
    }

    /// <summary>
    /// Precondition: SubjacentStudyManager must have been assigned, otherwise the dereference below
    /// throws.
    /// </summary>
    public void SwitchToSubjacentStudyManager() {
      _superjacentSymbol = null;
      _superjacentChartSpecification = null;
      _deserializationData = null;
      // The root is re-pointed with conditions first; it is also in _studies, so the loop below
      // handles it again by tag.
      SetSuperjacentRootStudy(_subjacentStudyManager!.RootStudy, true);
      foreach (DelayedSynchronizationStudy study in _studies) {
        IStudy subjacentStudy = _subjacentStudyManager.GetStudyByTag(study.Tag);
        // Example: a wrapper tagged "A" whose tag the subjacent manager does not know becomes
        // unattached and keeps its old data, while the others follow their subjacent study.
        if (subjacentStudy != null) {
          study.SetSubjacentStudy(subjacentStudy);
          study.SwitchToSubjacentObjectState();
        } else {
          study.SwitchToUnattachedState();
        }
      }
    }

    string IStudyManager.Symbol {
      get {
        // Before the switch, this returns the stored symbol. After it, the subjacent symbol is
        // returned until a later ReplaceSymbol stores a local value again.
        return _superjacentSymbol ?? _subjacentStudyManager!.Symbol;
      }
    }

    IStudy IStudyManager.RootStudy {
      [DebuggerStepThrough]
      get {
        return _rootStudy;
      }
    }

    ReadOnlyCollection<IStudy> IStudyManager.Studies {
      get {
        return _studies.AsReadOnly();
      }
    }

    IChartSpecification IStudyManager.BuildChartSpecification() {
      if (_superjacentChartSpecification == null) {
        return _subjacentStudyManager!.BuildChartSpecification();
      }

      // Returns a clone of the stored specification instead of the stored instance itself.
      return _superjacentChartSpecification.Clone();
    }

    public IStudy? GetStudyByTag(object tag) {
      // Compares with Equals on each wrapper's tag and returns the first match, or null. A wrapper
      // with a null tag throws here.
      return _studies.Find((IStudy item) => item.Tag!.Equals(tag));
    }

    void IStudyManager.ReplaceSymbol(string symbol) {
      // No study is changed directly; all wrappers are only marked in-progress.
      _superjacentSymbol = symbol;
      switchToInProgressState();
    }

    void IStudyManager.ReplaceChartSpecification(IChartSpecification? chartSpecification) {
      _superjacentChartSpecification = chartSpecification;
      switchToInProgressState();
    }

    IStudy IStudyManager.AddStudy(IStudy underlyingStudy, Guid studyTypeId) {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    IStudy IStudyManager.AddStudyClone(IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions) {
      // The underlying study must be one of this manager's wrappers, while the cloned study must
      // be a plain study that gets wrapped here.
      QUAREVIAUtils.VerifyArgument(underlyingStudy is DelayedSynchronizationStudy, "Invalid underlying study.");
      QUAREVIAUtils.VerifyArgument(!(cloningStudy is DelayedSynchronizationStudy), "Can't create wrapper for wrapper.");
      DelayedSynchronizationStudy underlyingDynamicIndicator = (DelayedSynchronizationStudy) underlyingStudy;
      DelayedSynchronizationStudy studyWrapper = new DelayedSynchronizationStudy(cloningStudy, _studyCurveObserverRegister);
      // The new wrapper is linked to its underlying wrapper, not to the underlying wrapper's
      // wrapped study.
      studyWrapper.SetUnderlyingStudy(underlyingDynamicIndicator);
      _studies.Add(studyWrapper);
      return studyWrapper;
    }

    void IStudyManager.RemoveStudy(IStudy study) {
      QUAREVIAUtils.VerifyArgument(study is DelayedSynchronizationStudy, "Invalid study.");
      DelayedSynchronizationStudy studyWrapper = (DelayedSynchronizationStudy) study;
      // The wrapper is detached from its underlying wrapper first, so that one no longer lists it
      // as derived; only then is it dropped from the list.
      if (study.UnderlyingStudy != null) {
        ((DelayedSynchronizationStudy) study.UnderlyingStudy).RemoveDerivedStudy(studyWrapper);
      }

      _studies.Remove(study);
    }

    IList<object> IStudyManager.RemoveCustomStudy(Guid studyTypeId) {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    IStudyManager IStudyManager.Clone() {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    IStudyManager IStudyManager.Clone(IChartSpecification? newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility) {
      throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
    }

    /// <summary>
    /// Always false; the setter throws, so the compatibility check cannot be switched on.
    /// </summary>
    bool IStudyManager.NeedToCheckUnderlyingStudyCompatibility {
      get {
        return false;
      }

      set {
        throw new NotImplementedException("The method shall not be called for delayed synchronization study manager.");
      }
    }

    /// <summary>
    /// Every pairing is accepted without inspection.
    /// </summary>
    bool IStudyManager.CheckUnderlyingStudyCompatibility(IStudy study, IStudy underlyingStudy) {
      return true;
    }

    bool IStudyManager.CheckUnderlyingStudyCompatibilityIfNecessary(IStudy study, IStudy underlyingStudy) {
      return true;
    }

    /// <summary>
    /// The superjacent manager is not disposed here; only a subjacent one that was assigned is.
    /// </summary>
    void IDisposable.Dispose() {
      if (_subjacentStudyManager != null) {
        _subjacentStudyManager.Dispose();
      }
    }

    /// <summary>
    /// Two passes are needed because an underlying study can come later in Studies than the study
    /// built on it. Example: if S1 is listed before its underlying S2, S2's wrapper exists only
    /// after the first pass.
    /// </summary>
    private void createDelayedSynchronizationStudies(IStudyManager superjacentStudyManager) {
      foreach (IStudy superjacentStudy in superjacentStudyManager.Studies) {
        DelayedSynchronizationStudy study = new DelayedSynchronizationStudy(superjacentStudy, _studyCurveObserverRegister);
        _studies.Add(study);
      }

      foreach (DelayedSynchronizationStudy study in _studies) {
        // The underlying link is read from the superjacent manager and then translated to the
        // wrapper with the same tag.
        IStudy? superjacentUnderlyingStudy = superjacentStudyManager.GetStudyByTag(study.Tag).UnderlyingStudy;
        if (superjacentUnderlyingStudy != null) {
          DelayedSynchronizationStudy underlyingDynamicIndicator = (DelayedSynchronizationStudy) GetStudyByTag(superjacentUnderlyingStudy.Tag)!;
          study.SetUnderlyingStudy(underlyingDynamicIndicator);
        }
      }
    }

    private void switchToInProgressState() {
      foreach (DelayedSynchronizationStudy study in _studies) {
        study.SwitchToInProgressState();
      }
    }
  }
}
