namespace QUAREVIA.Market.Model.SpreadMatrixContract
{    
    /// <summary>
    /// NoOrders is 0 and is the default; Unknown means the state could not be determined.
    /// </summary>
    public enum WorkingOrdersState
    {
        NoOrders,
        HasOrder,
        HasOrderAtBestPrice,
        Unknown,
    }
}
