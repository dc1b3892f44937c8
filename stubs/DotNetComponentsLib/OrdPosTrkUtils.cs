// Stand-in for DotNetComponentsLib, the host application's type library of components it creates for the
// .NET side. The order helper component and the order types it takes. The library declares its own copies of
// some ORILib order interfaces; the host hands out one object for both, so each copy here extends the ORILib
// interface and a cast between the two (through object) finds the same object.
using ORILib;

namespace DotNetComponentsLib
{
    /// <summary>Order type, as this library declares it (the values of ORILib.eOMOrderType).</summary>
    public enum eOMOrderType
    {
        eOM_None = 0,
        eOM_Market = 1,
        eOM_Limit = 2,
        eOM_Stop = 3,
        eOM_StopLimit = 4
    }

    /// <summary>This library's copy of ORILib.IOMOrderStatus.</summary>
    public interface IOMOrderStatus : ORILib.IOMOrderStatus
    {
    }

    /// <summary>This library's copy of ORILib.IOMQueryOrdersFilter.</summary>
    public interface IOMQueryOrdersFilter : ORILib.IOMQueryOrdersFilter
    {
    }

    /// <summary>This library's copy of ORILib.IOMOrderTransactionSortedContainer.</summary>
    public interface IOMOrderTransactionSortedContainer : ORILib.IOMOrderTransactionSortedContainer
    {
    }

    /// <summary>
    /// The host's order helpers: what an order, a contract and an account allow, and prices and sizes
    /// adjusted to the contract. Gateway account ids are ints; invalid prices are passed as int.MinValue.
    /// </summary>
    public interface IOrdPosTrkUtils
    {
        IOMOrderTransactionSortedContainer MergeTransactions(IOMOrderTransactionSortedContainer source,
            IOMOrderTransactionSortedContainer destination);
        double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice);
        bool IsOrderMostRecent(IOMOrderStatus newOrder, IOMOrderStatus knownOrder);
        bool DoesOrderMatchStatFilter(IOMOrderStatus order, eOMOrderStatFilter statFilter);
        bool DoesOrderMatchFilter(IOMOrderStatus order, IOMQueryOrdersFilter filter);
        bool IsLimitOrderAction(string contract, int gatewayAccountId, bool isBuySide, double price,
            double theoClosePrice, double bestBid, double bestAsk);
        bool IsPriceModificationAllowed(IOMOrderStatus order);
        bool CanOrderBeModified(IOMOrderStatus order);
        bool CanOrderBeCancelled(IOMOrderStatus order);
        bool IsOrderHang(IOMOrderStatus order);
        bool IsUDSOrder(IOMOrderStatus order);
        bool IsSynthStrategyOrder(IOMOrderStatus order);
        bool IsSynthStrategyLegOrder(IOMOrderStatus order);
        eOMCancelOrderInstruction GetCancelOrderInstruction(IOMOrderStatus order, bool invertCancellationInstruction);
        bool IsContractTradable(string contract, int gatewayAccountId);
        void AdaptForContractAccount(string contract, int gatewayAccountId, eOMOrderType orderType,
            ulong executeInstructions, int genericOrderId, out eOMOrderType adaptedOrderType,
            out ulong adaptedExecuteInstructions, out int adaptedGenericOrderId);
        bool IsOrderAllowed(string contract, int gatewayAccountId, eOMOrderType orderType, int executeInstructions);
        bool IsOrderSynthetic(string contract, int gatewayAccountId, eOMOrderType orderType, int executeInstructions);
        bool IsDurationAndFillPolicyAllowedForOrder(string contract, int gatewayAccountId, eOMDuration duration,
            bool isNativeIceberg, eOMOrderType orderType, int executeInstructions);
        bool IsFITModeRequired(string contract, int gatewayAccountId);
        eOMTrailingPeg GetTrailingPeg(string contract, int gatewayAccountId, eOMOrderSide orderSide);
        eOMAggressiveFlag GetAggressiveFlag(double price, double bestBid, double bestAsk, double lastTrade,
            eOMOrderSide orderSide);
        double CalculateTrailingLimitOffset(double price, double bestPrice, eOMOrderSide orderSide);
        double CalculateTrailingStopOffset(double price, double bestPrice, eOMOrderSide orderSide);
        decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId);
        decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId);
        decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement);
    }
}
