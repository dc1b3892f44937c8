/*
 * Supplies live ask and bid volume series for a symbol, taking them from DOM data when it has any
 * and otherwise from label values. VolumeProvider builds one label list and one row mapper, and
 * each Subscribe call hands them to VolumeObserver.Create. The new VolumeObserver subscribes to a
 * DOM volume observer and a label observer, merges their states, and republishes every change
 * through GetLast. GetLast prefers DOM data, then label data, then an empty series. Once DOM data
 * is Normal and non-empty, the label observer is released, and this code never subscribes it
 * again.
 */
namespace QUAREVIA.Market.Service.TradingComponents.VolumeProvider
{
  using global::QUAREVIA.Framework.Core.Utility;
  using global::QUAREVIA.Framework.Domain.Data;
  using global::QUAREVIA.Framework.Domain.Data.TimeSeries;
  using global::QUAREVIA.Framework.Domain.DataContract.Observers;
  using global::QUAREVIA.Framework.Service.CdpClientContract;
  using global::QUAREVIA.Framework.Service.CdpClientContract.Dom;
  using global::QUAREVIA.Framework.Service.CdpClientContract.Label;
  using global::QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  /// <inheritdoc />
  public sealed class VolumeProvider : IVolumeProvider
  {
    /// <summary>
    /// The four label names are listed in the same order as VolumeSeriesDataMapper's index
    /// constants (ask price 0, ask volume 1, bid price 2, bid volume 3); keep the two in step when
    /// changing either.
    /// </summary>
    private const string ASK_LABEL_NAME = "ask";
    private const string MT_LAST_ASK_VOLUME_LABEL_NAME = "mt_lastaskvolume";
    private const string BID_LABEL_NAME = "bid";
    private const string MT_LAST_BID_VOLUME_LABEL_NAME = "mt_lastbidvolume";
    private readonly IDomDataProvider _domDataProvider;
    private readonly IList<string> _labelList;
    private readonly ILabelProvider _labelProvider;
    private readonly IDataMapper<ISeries<VolumeData>> _seriesDataMapper;

    public VolumeProvider(ICdpAdapter cdpAdapter)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(cdpAdapter, nameof(cdpAdapter));

      _domDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(cdpAdapter.DomDataProvider, nameof(cdpAdapter.DomDataProvider));
      _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(cdpAdapter.LabelProvider, nameof(cdpAdapter.LabelProvider));
      // The mapper and the read-only label list are created once and shared by every observer this
      // provider creates.
      _seriesDataMapper = new VolumeSeriesDataMapper();
      _labelList = createLabelList();
    }

    /// <inheritdoc />
    public IObserver<ISeries<VolumeData>> Subscribe(string symbol, int domDepth)
    {
      // Each call returns a new observer that has already subscribed to both sources; the caller
      // must call Release on it to unsubscribe them.
      return VolumeObserver.Create(_domDataProvider, _labelProvider, _labelList, symbol, domDepth, _seriesDataMapper);
    }

    private static IList<string> createLabelList()
    {
      // Wrapping the list in a ReadOnlyCollection stops any observer from altering the labels that
      // all subscriptions share.
      var labels = new ReadOnlyCollection<string>(new List<string>
        {
          ASK_LABEL_NAME,
          MT_LAST_ASK_VOLUME_LABEL_NAME,
          BID_LABEL_NAME,
          MT_LAST_BID_VOLUME_LABEL_NAME
        });
      return labels;
    }
  }

  /// <summary>
  /// Represents a series of volume data for dom depth 0 (bid and ask).
  /// Should not contain any data if the data is unavailable.
  /// </summary>
  internal sealed class VolumeSeries : ISeries<VolumeData>
  {
    private readonly IList<VolumeData> _volumes;

    /// <summary>
    /// Creates empty volume series.
    /// </summary>
    public VolumeSeries()
    {
      _volumes = new List<VolumeData>(0);
    }

    /// <summary>
    /// Either argument may be null and is then skipped, so the series holds 0, 1 or 2 entries; when
    /// only bid data exists, the bid entry sits at index 0.
    /// </summary>
    public VolumeSeries(VolumeData askVolumeData, VolumeData bidVolumeData)
    {
      var volumes = new List<VolumeData>(2);
      if (askVolumeData != null)
      {
        volumes.Add(askVolumeData);
      }

      if (bidVolumeData != null)
      {
        volumes.Add(bidVolumeData);
      }

      _volumes = volumes;
    }

    /// <inheritdoc/>
    public IEnumerator<VolumeData> GetEnumerator()
    {
      return _volumes.GetEnumerator();
    }

    #region IEnumerable implementation

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    #endregion IEnumerable implementation

    #region ISeries implementation

    /// <inheritdoc/>
    public int Length => _volumes.Count;

    /// <inheritdoc/>
    public VolumeData this[int index] => _volumes[index];

    #endregion ISeries implementation

    #region IBinarySearchable implementation

    /// <inheritdoc/>
    public int BinarySearch<TValue>(CompareDelegate<VolumeData, TValue> compareMethod, TValue value)
    {
      // This is a linear check of at most two entries, not a true binary search; it returns -1 on
      // a miss rather than the complement of an insertion point.
      if (_volumes.Count > 0 && compareMethod(_volumes[0], value) == 0)
      {
        return 0;
      }

      if (_volumes.Count > 1 && compareMethod(_volumes[1], value) == 0)
      {
        return 1;
      }

      return -1;
    }

    #endregion IBinarySearchable implementation
  }

  /// <summary>
  /// Creates volume series.
  /// </summary>
  internal sealed class VolumeSeriesDataMapper : EquatableType, IDataMapper<ISeries<VolumeData>>
  {
    private const int ASK_PRICE_INDEX = 0;
    private const int ASK_VOLUME_INDEX = 1;
    private const int BID_PRICE_INDEX = 2;
    private const int BID_VOLUME_INDEX = 3;

    /// <inheritdoc/>
    public ISeries<VolumeData> Create(IDataRow dataRow)
    {
      // A null row, a bad column index or a failed cast is logged and turned into an empty series
      // instead of being thrown to the label provider.
      try
      {
        QUAREVIAUtils.VerifyArgumentNotNull(dataRow, nameof(dataRow));

        var askPriceDouble = dataRow.AsNullableDouble(ASK_PRICE_INDEX);
        var askVolumeDecimal = dataRow.AsNullableDecimal(ASK_VOLUME_INDEX);
        var bidPriceDouble = dataRow.AsNullableDouble(BID_PRICE_INDEX);
        var bidVolumeDecimal = dataRow.AsNullableDecimal(BID_VOLUME_INDEX);
        VolumeData askVolumeData = null;
        VolumeData bidVolumeData = null;

        // A side is kept only when both its price and its volume are present. For example, ask
        // 1.25/5 with a null bid price gives a series of Length 1 holding just the ask entry.
        if (askPriceDouble.HasValue && askVolumeDecimal.HasValue)
        {
          askVolumeData = new VolumeData(PriceType.Ask, askPriceDouble.Value, askVolumeDecimal.Value);
        }

        if (bidPriceDouble.HasValue && bidVolumeDecimal.HasValue)
        {
          bidVolumeData = new VolumeData(PriceType.Bid, bidPriceDouble.Value, bidVolumeDecimal.Value);
        }

        return new VolumeSeries(askVolumeData, bidVolumeData);
      }
      catch (System.ArgumentNullException e)
      {
        Log.Error(e, $"[{nameof(VolumeSeriesDataMapper)}.{nameof(Create)}] Argument is null: {nameof(dataRow)}.");
      }
      catch (System.ArgumentOutOfRangeException e)
      {
        Log.Error(e, $"[{nameof(VolumeSeriesDataMapper)}.{nameof(Create)}] Error has occurred while getting price from the row: invalid index.");
      }
      catch (System.InvalidCastException e)
      {
        Log.Error(e, $"[{nameof(VolumeSeriesDataMapper)}.{nameof(Create)}] Error has occurred while getting price from the row: invalid cast.");
      }

      // Return empty series if an error has occurred.
      return Empty;
    }

    /// <summary>
    /// Each read builds a fresh empty series, so callers never share one instance.
    /// </summary>
    public ISeries<VolumeData> Empty => new VolumeSeries();
  }

  internal sealed class VolumeObserver : IObserver<ISeries<VolumeData>>, IReleasable
  {
    private const PriceScale PRICE_SCALE = PriceScale.Double;
    /// <summary>
    /// Passed as-is to the DOM subscription; no value is assigned to it anywhere in this class.
    /// </summary>
    private static readonly NotificationSpecification _notificationSpecification;
    private readonly IDomDataProvider _domDataProvider;
    /// <summary>
    /// The DOM observer stays subscribed until Release and is the preferred data source.
    /// </summary>
    private IObserver<ISeries<VolumeData>> _domDataObserver;
    private readonly IList<string> _labelList;
    private readonly ILabelProvider _labelProvider;
    /// <summary>
    /// The label observer is the fallback source; it becomes null once DOM data arrives or Release
    /// runs, and every use checks for null.
    /// </summary>
    private IObserver<ISeries<VolumeData>> _labelObserver;
    private ObserverState _state;
    private readonly string _symbol;
    private readonly int _domDepth;
    private readonly IDataMapper<ISeries<VolumeData>> _seriesDataMapper;

    /// <inheritdoc />
    public event DataEventHandler<ObserverState> StateChanged;

    /// <inheritdoc />
    public event DataEventHandler<ISeries<VolumeData>> LastChanged;

    private VolumeObserver(
      IDomDataProvider domDataProvider,
      ILabelProvider labelProvider,
      IList<string> labelList,
      string symbol,
      int domDepth,
      IDataMapper<ISeries<VolumeData>> seriesDataMapper)
    {
      // A depth of zero or less is rejected before any subscription is made.
      QUAREVIAUtils.Verify(domDepth > 0, "CDP DOM depth should be greater than zero.");

      _domDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(domDataProvider, nameof(domDataProvider));
      _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(labelProvider, nameof(labelProvider));
      _symbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, nameof(symbol));
      _seriesDataMapper = QUAREVIAUtils.EnsureArgumentNotNull(seriesDataMapper, nameof(seriesDataMapper));
      _labelList = QUAREVIAUtils.EnsureArgumentNotNull(labelList, nameof(labelList));
      _domDepth = domDepth;
    }

    public static VolumeObserver Create(
      IDomDataProvider domDataProvider,
      ILabelProvider labelProvider,
      IList<string> labelList,
      string symbol,
      int domDepth,
      IDataMapper<ISeries<VolumeData>> seriesDataMapper)
    {
      var instance = new VolumeObserver(domDataProvider, labelProvider, labelList, symbol, domDepth, seriesDataMapper);
      // Subscribing happens here and not in the constructor, so the object is fully initialised
      // before any event handler can read its fields.
      instance.run();
      return instance;
    }

    /// <inheritdoc />
    public void Release()
    {
      // Each release method detaches its handlers before releasing and clears the field, so
      // calling Release twice does nothing more.
      releaseLabelObserver();
      releaseDomDataObserver();
    }

    /// <inheritdoc />
    public ObserverState GetState()
    {
      return _state;
    }

    /// <inheritdoc />
    public ISeries<VolumeData> GetLast()
    {
      // DOM data wins only when its observer is Normal and its last series is non-empty. For
      // example, if DOM is Normal but empty and labels are Normal, the label series is returned;
      // if neither applies, a new empty series is returned.
      if (_domDataObserver.GetState().Status == ObserverStatus.Normal && _domDataObserver.GetLast().Length > 0)
      {
        return _domDataObserver.GetLast();
      }

      if (_labelObserver != null && _labelObserver.GetState().Status == ObserverStatus.Normal)
      {
        return _labelObserver.GetLast();
      }
      else
      {
        return new VolumeSeries();
      }
    }

    private void run()
    {
      // The DOM observer is assigned first because the label state handler reads _domDataObserver.
      _domDataObserver = subscribeDomDataObserver();
      _labelObserver = subscribeLabelDataObserver();
      // The initial composite state always raises StateChanged, because _state is still null.
      setNewState(getCompositeState(_domDataObserver.GetState(), _labelObserver.GetState()));
    }

    private static ObserverState getCompositeState(ObserverState state1, ObserverState state2)
    {
      IObserverStateProvider[] childStateProviders =
      {
        new Framework.Domain.Data.Observers.ConstantObserverStateProvider(state1),
        new Framework.Domain.Data.Observers.ConstantObserverStateProvider(state2)
      };

      // Both inputs are fixed snapshots, so the result reflects the two states only as they were
      // when this call was made.
      var compositeState = Framework.Domain.Data.Observers.StateAggregator.CreateWeakAggregator().GetCompositeState(childStateProviders);
      return compositeState;
    }

    private void setNewState(ObserverState newState)
    {
      // Only a change of Status is published; a new state with the same Status is dropped and
      // _state keeps the earlier object.
      if (_state == null || _state.Status != newState.Status)
      {
        _state = newState;
        EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(newState));
      }
    }

    private IObserver<ISeries<VolumeData>> subscribeDomDataObserver()
    {
      // The DOM source uses the same double price scale and BufferAndUpdate mode as the label
      // source, so both return comparable series.
      var observer = _domDataProvider.SubscribeOnVolumeData(_symbol, PRICE_SCALE, _domDepth, Framework.Domain.Data.TimeSeries.DataUpdateMode.BufferAndUpdate, _notificationSpecification);
      observer.LastChanged += onDomDataObserverLastChanged;
      observer.StateChanged += onDomDataObserverStateChanged;
      return observer;
    }

    private void onDomDataObserverLastChanged(object sender, DataEventArgs<ISeries<VolumeData>> e)
    {
      // The first Normal, non-empty DOM update ends the label fallback for good.
      if (_domDataObserver.GetState().Status == ObserverStatus.Normal && e.Data.Length > 0)
      {
        releaseLabelObserver();
      }

      // The handler publishes GetLast() rather than e.Data, so subscribers always receive the
      // source GetLast prefers.
      EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<ISeries<VolumeData>>(GetLast()));
    }

    private void onDomDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
    {
      if (e.Data.Status == ObserverStatus.Normal)
      {
        // A Normal DOM state alone does not drop the label fallback; the label observer is
        // released only once DOM data is also non-empty.
        if (_domDataObserver.GetLast().Length > 0)
        {
          releaseLabelObserver();
        }

        // While DOM is Normal, its state becomes the published state as it is, without merging the
        // label state.
        setNewState(e.Data);
      }
      else
      {
        ObserverState state = e.Data;
        // When the label fallback is already released, the DOM state is published unmerged.
        if (_labelObserver != null)
        {
          state = getCompositeState(_labelObserver.GetState(), e.Data);
        }

        setNewState(state);
      }
    }

    private void releaseDomDataObserver()
    {
      if (_domDataObserver != null)
      {
        _domDataObserver.LastChanged -= onDomDataObserverLastChanged;
        _domDataObserver.StateChanged -= onDomDataObserverStateChanged;
        _domDataObserver.Release();
        _domDataObserver = null;
      }
    }

    private IObserver<ISeries<VolumeData>> subscribeLabelDataObserver()
    {
      // The shared mapper turns each label row into a VolumeSeries, and the label list selects the
      // four values it reads.
      var observer = _labelProvider.Subscribe(
          _symbol,
          _labelList,
          PRICE_SCALE,
          _seriesDataMapper,
          new LabelSubscriptionParameters
          {
            DataUpdateMode = Framework.Domain.Data.TimeSeries.DataUpdateMode.BufferAndUpdate
          });

      observer.LastChanged += onLabelObserverLastChanged;
      observer.StateChanged += onLabelObserverStateChanged;
      return observer;
    }

    private void onLabelObserverLastChanged(object sender, DataEventArgs<ISeries<VolumeData>> dataEventArgs)
    {
      // Label updates also publish GetLast(), which can still be DOM data if the DOM observer is
      // Normal and non-empty.
      EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<ISeries<VolumeData>>(GetLast()));
    }

    private void onLabelObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
    {
      // Label state changes are always merged with the current DOM state, because the DOM observer
      // stays present until Release.
      var newState = getCompositeState(_domDataObserver.GetState(), e.Data);
      setNewState(newState);
    }

    private void releaseLabelObserver()
    {
      if (_labelObserver != null)
      {
        _labelObserver.LastChanged -= onLabelObserverLastChanged;
        _labelObserver.StateChanged -= onLabelObserverStateChanged;
        // Handlers are detached before Release, so a late label event can no longer reach this
        // observer.
        _labelObserver.Release();
        _labelObserver = null;
      }
    }
  }
}
