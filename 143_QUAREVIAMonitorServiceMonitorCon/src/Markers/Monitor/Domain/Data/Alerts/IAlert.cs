namespace QUAREVIA.Monitor.Domain.Data.Alerts
{
    /// <summary>
    /// An alert set on a monitor indicator. IndicatorRelatedAlertInfo takes one; no member of it is read.
    /// </summary>
    internal interface IAlert
    {
    }
}
