/*
 * Holds one live subscription to the aggregated position quantity for a single symbol and trading
 * account, and turns its observer state into a request state and a quantity snapshot. Create
 * builds and subscribes in one step, and Release drops the observer; a second Release does
 * nothing. If subscribing throws a tracking exception, the error is logged and the instance is
 * still returned without an observer, so State gives the default value and GetQuantity returns the
 * empty quantity.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.DataContract.Observers;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
  using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;

  //=========================================================================
  // Position output.
  //=========================================================================
  internal sealed class PositionOutput : IReleasable
  {
    private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
    private readonly string _fullSymbol;
    private readonly AccountId _accountId;
    private readonly PositionTrackingType _positionTrackingType;

    /// <summary>
    /// Null before subscribing, after a failed subscription and after Release; readers go through
    /// State, which checks this field.
    /// </summary>
    private IObserver<CompositePositionQuantityData> _positionQuantityDataObserver;

    private PositionOutput(IAggregatingPositionProvider aggregatingPositionProvider,
      AccountId accountId, string fullSymbol, PositionTrackingType positionTrackingType)
    {
      _aggregatingPositionProvider = aggregatingPositionProvider;
      _accountId = accountId;
      _fullSymbol = fullSymbol;
      _positionTrackingType = positionTrackingType;
    }

    //-----------------------------------------------------------------------
    public void Release()
    {
      this.unsubscribe();
    }

    //-----------------------------------------------------------------------
    public static PositionOutput Create(IAggregatingPositionProvider aggregatingPositionProvider,
          AccountId accountId, string fullSymbol, PositionTrackingType positionTrackingType)
    {
      var positionOutput = new PositionOutput(aggregatingPositionProvider, accountId, fullSymbol, positionTrackingType);

      positionOutput.subscribe();

      return positionOutput;
    }

    //-----------------------------------------------------------------------
    public ValueRequestState State
    {
      get
      {
        // With no observer there is no status to convert, so the enum's default value is reported.
        return (_positionQuantityDataObserver == null)
          ? default(ValueRequestState)
          : ObserverStatusConverter.Convert(_positionQuantityDataObserver.GetState().Status);
      }
    }

    //-----------------------------------------------------------------------
    public PositionQuantityData GetQuantity()
    {
      // Only a completed request is read; in progress, failed or unsubscribed outputs yield
      // PositionQuantityData.Empty, so GetLast is never called before a value exists.
      return (this.State == ValueRequestState.STATE_DONE)
        ? _positionQuantityDataObserver.GetLast().PositionQuantityData
        : PositionQuantityData.Empty;
    }

    //-----------------------------------------------------------------------
    private void subscribe()
    {
      try
      {
        // The three false flags go to the provider unchanged; their meaning is defined by the
        // provider.
        _positionQuantityDataObserver = _aggregatingPositionProvider.Subscribe(
                   _fullSymbol, _accountId, _positionTrackingType, false, false, false);
      }
      catch (OrdPosTrkException e)
      {
        Log.Error(e,
          "[PositionOutput.subscribe] Error during subscribing on position for symbol {0}, GW account id {1}.",
          _fullSymbol,
          _accountId);

        // Release here leaves the observer field null, so the failed output can still be queried
        // and released.
        this.Release();
      }
    }

    //-----------------------------------------------------------------------
    private void unsubscribe()
    {
      if (_positionQuantityDataObserver != null)
      {
        _positionQuantityDataObserver.Release();
        // Clearing the field is what makes a second Release a no-op.
        _positionQuantityDataObserver = null;
      }
    }
  }
}
