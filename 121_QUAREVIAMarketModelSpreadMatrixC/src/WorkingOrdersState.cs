namespace QUAREVIA.Market.Model.SpreadMatrixContract
{    
    /// <summary>
    /// NoOrders is 0 and is the default; Unknown means the state could not be determined.
    /// None and Empty are other names of NoOrders; SomeOfAnother (orders at other prices) and
    /// SomeOfTheSelected (orders at the current price) of HasOrder and HasOrderAtBestPrice; Both of
    /// BothTypesOfWorkingOrders. Any stands for every state.
    /// </summary>
    public enum WorkingOrdersState
    {
        NoOrders,
        HasOrder,
        HasOrderAtBestPrice,
        Unknown,
        Any,
        BothTypesOfWorkingOrders,
        OrdersAndPriceChanged,
        None = NoOrders,
        Empty = NoOrders,
        SomeOfAnother = HasOrder,
        SomeOfTheSelected = HasOrderAtBestPrice,
        Both = BothTypesOfWorkingOrders,
    }
}
