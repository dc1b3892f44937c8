namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum SortingCriterion
    {
        /// <summary>
        /// Undefined is 0 and the numbering restarts at 2, so no member has value 1; keep the
        /// explicit numbers when editing.
        /// </summary>
        Undefined,
        Account = 2,
        Trader = 3,
        QuareviaId = 4,
        Symbol = 5,
        Time = 6,
        Status = 7,
        Type = 8,
        Side = 9,
        Quantity = 10,
        Price = 11,
        FillTime = 12,
        Checked = 13,
        UserAttribute = 14,

        /// <summary>
        /// Sort by the time of the last modification (024 WorkingOrderObserver).
        /// </summary>
        SortByModificationTime,
    }
}
