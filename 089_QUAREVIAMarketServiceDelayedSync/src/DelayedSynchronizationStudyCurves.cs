/*
 * Holds the curve wrappers of one study, keyed by Tag, with matching and creation handled by the
 * generic base. The only addition is that needToSetConditions is carried into each per-item
 * SetSuperjacentItem call through a field that is set just for the duration of the base call.
 */
using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  internal sealed class DelayedSynchronizationStudyCurves : DelayedSynchronizationItemsBase<IStudyCurve, IDelayedSynchronizationItemBase<IStudyCurve>, DelayedSynchronizationStudyCurve>, IStudyCurves, IMarketIndicators<IStudyCurve>, IEnumerable<IStudyCurve>, IEnumerable {
    /// <summary>
    /// Has a value only while the two-argument SetSuperjacentItems runs, and is reset to null
    /// afterwards.
    /// </summary>
    private bool? _needToSetConditions;
    private readonly IStudyEngineObjectObserverRegister<IStudyCurve>? _studyCurveObserverRegister;

    public DelayedSynchronizationStudyCurves(IEnumerable<IStudyCurve> superjacentStudyCurves, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister) {
      _studyCurveObserverRegister = studyCurveObserverRegister;
      Initialize(superjacentStudyCurves);
    }

    public void SetSuperjacentItems(IMarketIndicators<IStudyCurve> superjacentStudyCurves, bool needToSetConditions) {
      _needToSetConditions = needToSetConditions;
      SetSuperjacentItems(superjacentStudyCurves);
      // Resetting to null makes any per-item update reached outside that call fail the Verify in
      // SetSuperjacentItem.
      _needToSetConditions = null;
    }

    public IStudyCurve GetCurveByTag(string tag) {
      return Find(tag);
    }

    /// <summary>
    /// Curves are keyed and matched by Tag; the null-forgiving operator assumes every curve has
    /// one.
    /// </summary>
    protected override string GetKeyForItem(IStudyCurve item) {
      return item.Tag!;
    }

    protected override DelayedSynchronizationStudyCurve CreateDelayedSynchronizationItem(IStudyCurve superjacentItem) {
      // Goes through Create so each new wrapper is already subscribed to its curve's observer.
      return DelayedSynchronizationStudyCurve.Create(superjacentItem, _studyCurveObserverRegister);
    }

    protected override string GetSubjacentItemName(IStudyCurve subjacentItem) {
      return subjacentItem.Tag!;
    }

    protected override void SetSuperjacentItem(DelayedSynchronizationStudyCurve item, IStudyCurve superjacentItem) {
      QUAREVIAUtils.Verify(_needToSetConditions.HasValue, "Flag shall have a value");
      item.SetSuperjacentItem(superjacentItem, _needToSetConditions.Value);
    }
  }
}
