/*
 * Stands in for a study while its definition changes. It holds either a superjacent study, whose
 * parameters, tag and label number are snapshotted and can be overridden locally, or a subjacent
 * study built to match it. Curve wrappers are rebound along with the study and moved through
 * in-progress, unattached and subjacent states. Wrappers link to one another as underlying and
 * derived studies, and applying parameters also puts direct derived studies in progress.
 * SetSubjacentStudy checks the tag, label number and underlying tag against the wrapper before
 * binding.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using System.Collections.ObjectModel;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
  internal sealed class DelayedSynchronizationStudy : IDelayedSynchronizationStudy, IStudy
  {
    /// <summary>
    /// Created once in the constructor and only rebound afterwards, so Curves returns the same
    /// collection object for the wrapper's whole lifetime.
    /// </summary>
    private readonly DelayedSynchronizationStudyCurves _studyCurves;
    private IStudy _underlyingStudy;
    /// <summary>
    /// Filled only by SetUnderlyingStudy, which adds DelayedSynchronizationStudy instances, so the
    /// cast in ApplyParameters holds.
    /// </summary>
    private readonly List<IStudy> _derivedStudies;

    private IStudy _subjacentStudy;
    private IStudy _superjacentStudy;
    /// <summary>
    /// Override values are set from the superjacent study by setData and can be changed through
    /// ApplyParameters and the Tag and LabelNumber setters. They are cleared when a subjacent study
    /// is bound.
    /// </summary>
    private Parameters _superjacentParameters;
    private Object _superjacentTag;
    private int? _superjacentLabelNumber;

    public DelayedSynchronizationStudy(IStudy superjacentStudy, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
    {
      setData(null, superjacentStudy);
      _studyCurves = new DelayedSynchronizationStudyCurves(superjacentStudy.Curves, studyCurveObserverRegister);
      _derivedStudies = new List<IStudy>();
    }

    public void SetSuperjacentStudy(IStudy superjacentStudy, bool needToSetConditions)
    {
      QUAREVIAUtils.Verify(!(superjacentStudy is DelayedSynchronizationStudy), "Can't set wrapper in wrapper.");

      setData(null, superjacentStudy);
      // Existing curve wrappers are matched by name and rebound, and the flag is passed through to
      // the curves collection.
      _studyCurves.SetSuperjacentItems(superjacentStudy.Curves, needToSetConditions);

      // Unlike SetSuperjacentRootStudy, this hides curve values until the subjacent state is
      // restored.
      SwitchToInProgressState();
    }

    public void UpdateOutputs()
    {
      if (_subjacentStudy != null)
        _studyCurves.SetSubjacentItems(_subjacentStudy.Curves);
    }

    #region IDelayedSynchronizationStudy interface implementation

    IStudy IDelayedSynchronizationStudy.GetStudy()
    {
      // The superjacent study takes precedence, and setData lets at most one of the two be set.
      return _superjacentStudy ?? _subjacentStudy;
    }

    #endregion

    #region IStudy interface implementation

    Guid IStudy.TypeId
    {
      get { return getStudy().TypeId; }
    }

    bool IStudy.IsCustomStudy
    {
      get { return getStudy().IsCustomStudy; }
    }

    bool IStudy.IsCustomTradingSystem
    {
      get { return getStudy().IsCustomTradingSystem; }
    }

    Guid IStudy.InstanceId
    {
      get { return getStudy().InstanceId; }
    }

    string IStudy.Name
    {
      get { return getStudy().Name; }
    }

    string IStudy.Abbreviation
    {
      get { return getStudy().Abbreviation; }
    }

    public int LabelNumber
    {
      // Example: with superjacent label 3 and the setter called with 5, the getter returns 5 until
      // setData runs again.
      get { return _superjacentLabelNumber ?? getStudy().LabelNumber; }
      set { _superjacentLabelNumber = value; }
    }

    bool IStudy.IsHidden
    {
      get { return getStudy().IsHidden; }
    }

    public bool IsRootStudy
    {
      get { return getStudy().IsRootStudy; }
    }

    public object Tag
    {
      get { return _superjacentTag ?? getStudy().Tag; }
      set { _superjacentTag = value; }
    }

    IStudy IStudy.UnderlyingStudy
    {
      get { return _underlyingStudy; }
    }

    ReadOnlyCollection<IStudy> IStudy.DerivedStudies
    {
      get { return _derivedStudies.AsReadOnly(); }
    }

    IStudyCurves IStudy.Curves
    {
      get { return _studyCurves; }
    }

    IEnumerable<Guid> IStudy.GetCustomObjectsTypeIds()
    {
      return getStudy().GetCustomObjectsTypeIds();
    }

    Parameters IStudy.GetParametersSnapshot()
    {
      // Clones the stored override on each read. The stored value is the same object that was
      // passed to ApplyParameters.
      return _superjacentParameters == null ? getStudy().GetParametersSnapshot() : _superjacentParameters.Clone();
    }

    void IStudy.ApplyParameters(Parameters parameters)
    {
      _superjacentParameters = parameters;
      SwitchToInProgressState();

      // Only direct derived studies are switched; their own derived studies are not visited.
      foreach (var study in _derivedStudies)
        ((DelayedSynchronizationStudy)study).SwitchToInProgressState();
    }

    public void UpdateSelf()
    {
      // After updating the subjacent study, it is rebound as superjacent, which snapshots its
      // values and puts the curves in progress. It is then bound straight back as subjacent and
      // the subjacent curve state is restored, so subscribed curves get ValueChanged at each step.
      // The tag check in SetSubjacentStudy requires this study's tag to be non-null.
      if (_superjacentStudy == null)
      {
        _subjacentStudy.UpdateSelf();
        SetSuperjacentStudy(_subjacentStudy, true);
        SetSubjacentStudy(_superjacentStudy);
        SwitchToSubjacentObjectState();
      }
      else
      {
        if (_subjacentStudy != null)
          _subjacentStudy.UpdateSelf();

        // Re-snapshots from the superjacent study, which discards any parameters, tag or label
        // number set on the wrapper since the last setData.
        SetSuperjacentStudy(_superjacentStudy, true);
      }
    }

    void IStudy.UpdateSelfAndDerived()
    {
      UpdateSelf();

      foreach (var study in _derivedStudies)
        study.UpdateSelfAndDerived();
    }

    #endregion

    public void SetSubjacentStudy(IStudy subjacentStudy)
    {
      // Tag reads the override first, so the comparison uses the tag the wrapper currently
      // reports; a null tag always fails.
      QUAREVIAUtils.Verify(Tag != null && Tag.Equals(subjacentStudy.Tag), "Invalid tag.");
      QUAREVIAUtils.Verify(LabelNumber == subjacentStudy.LabelNumber, "Invalid label number.");
      // Either both studies are roots, or both have underlying studies with equal tags;
      // object.Equals treats two null tags as equal.
      QUAREVIAUtils.Verify(_underlyingStudy == null && subjacentStudy.UnderlyingStudy == null
                   || _underlyingStudy != null && subjacentStudy.UnderlyingStudy != null
                   && object.Equals(_underlyingStudy.Tag, subjacentStudy.UnderlyingStudy.Tag),
                   "Invalid underlying study.");
      
      // Clears the superjacent study and all override fields.
      setData(subjacentStudy, null);
      _studyCurves.SetSubjacentItems(subjacentStudy.Curves);
    }

    public void SetSuperjacentRootStudy(IStudy superjacentStudy, bool needToSetConditions)
    {
      QUAREVIAUtils.Verify(!(superjacentStudy is DelayedSynchronizationStudy), "Can't set wrapper in wrapper.");

      setData(null, superjacentStudy);
      // Works like SetSuperjacentStudy but leaves the curve states unchanged.
      _studyCurves.SetSuperjacentItems(superjacentStudy.Curves, needToSetConditions);
    }

    public void SetUnderlyingStudy(DelayedSynchronizationStudy underlyingStudy)
    {
      // Links both directions. Unlinking from a previous parent is left to RemoveDerivedStudy,
      // which removes the list entry and then calls this with null.
      _underlyingStudy = underlyingStudy;

      if (underlyingStudy != null)
        underlyingStudy._derivedStudies.Add(this);
    }

    public void RemoveDerivedStudy(DelayedSynchronizationStudy derivedStudy)
    {
      _derivedStudies.Remove(derivedStudy);
      derivedStudy.SetUnderlyingStudy(null);
    }

    public void SwitchToInProgressState()
    {
      _studyCurves.SwitchToInProgressState();
    }

    public void SwitchToUnattachedState()
    {
      _studyCurves.SwitchToUnattachedState();
    }

    public void SwitchToSubjacentObjectState()
    {
      _studyCurves.SwitchToSubjacentObjectState();
    }

    private void setData(IStudy subjacentStudy, IStudy superjacentStudy)
    {
      // At most one of the two may be given; passing both as null also passes the check.
      QUAREVIAUtils.Verify(subjacentStudy == null || superjacentStudy == null, "Invalid data provided.");

      _subjacentStudy = subjacentStudy;
      _superjacentStudy = superjacentStudy;
      // These values are snapshotted so later ApplyParameters, Tag and LabelNumber writes override
      // them without touching the wrapped study.
      _superjacentParameters = superjacentStudy == null ? null : superjacentStudy.GetParametersSnapshot();
      _superjacentTag = superjacentStudy == null ? null : superjacentStudy.Tag;
      _superjacentLabelNumber = superjacentStudy == null ? null : (int?) superjacentStudy.LabelNumber;
    }

    private IStudy getStudy()
    {
      return _superjacentStudy ?? _subjacentStudy;
    }
  }
}
