namespace QUAREVIA.Trading.AlgoOrderMonitor.ModelContract 
{
    /// <summary>
    /// Enumeration of supported data types
    /// </summary>
    public enum OrderEntityDataType
    {
        String = 0,
        Integer = 1,
        NullableDouble = 2,
        NullableBoolean = 3,
        NullableLong = 4,
        Enumeration = 5,
        DateTime = 6,
        Decimal = 7
    }
}
