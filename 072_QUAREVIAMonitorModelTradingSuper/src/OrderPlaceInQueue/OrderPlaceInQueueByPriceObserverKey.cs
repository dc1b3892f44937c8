/*
 * Identifies one shared observer: subscriptions with the same calculator instance, symbol,
 * account, distance and order filter compare equal and hash alike, so a keyed cache can return one
 * observer for all of them. The properties are set only in the constructor.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
  internal sealed class OrderPlaceInQueueByPriceObserverKey : IEquatable<OrderPlaceInQueueByPriceObserverKey>
  {
    public OrderPlaceInQueueByPriceObserverKey(IContractCustomPriceCalculator contractPriceCalculator, String fullSymbol,
      AccountId accountId, Int32 distance, OrderFilterData orderFilterData)
    {
      ContractPriceCalculator = contractPriceCalculator;
      FullSymbol = fullSymbol;
      AccountId = accountId;
      Distance = distance;
      OrderFilterData = orderFilterData;
    }

    public IContractCustomPriceCalculator ContractPriceCalculator { get; private set; }
    public String FullSymbol { get; private set; }
    public AccountId AccountId { get; private set; }
    public Int32 Distance { get; private set; }
    public OrderFilterData OrderFilterData { get; private set; }

    /// <summary>
    /// A null or non-key object becomes null through as, which the typed Equals rejects.
    /// </summary>
    public override Boolean Equals(Object other)
    {
      return Equals(other as OrderPlaceInQueueByPriceObserverKey);
    }

    public override Int32 GetHashCode()
    {
      // Folds the five fields into the hash in order, starting from the seed, so keys that Equals
      // treats as equal are expected to hash alike.
      return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED,
        ContractPriceCalculator), FullSymbol), AccountId), Distance), OrderFilterData);
    }

    public Boolean Equals(OrderPlaceInQueueByPriceObserverKey other)
    {
      if (other == null)
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // The calculator is compared by reference, so two separate calculators with the same
      // settings give different keys. FullSymbol and OrderFilterData have Equals called on them
      // directly, so both must be non-null on this key.
      return ReferenceEquals(ContractPriceCalculator, other.ContractPriceCalculator) &&
        FullSymbol.Equals(other.FullSymbol) && AccountId.Equals(other.AccountId) &&
        Distance.Equals(other.Distance) && OrderFilterData.Equals(other.OrderFilterData);
    }
  }
}
