using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Turns the status of an observer into the state of the value request that reads it. Also
    /// called as an extension: <c>observer.GetState().Status.Convert()</c>.
    /// </summary>
    public static class ObserverStatusConverter
    {
        /// <summary>
        /// Pending gives <see cref="ValueRequestState.InProgress"/>, Available gives
        /// <see cref="ValueRequestState.Success"/> and Unavailable gives
        /// <see cref="ValueRequestState.Error"/>.
        /// </summary>
        public static ValueRequestState Convert(this ObserverStatus status)
        {
            switch (status)
            {
                case ObserverStatus.Pending:
                    return ValueRequestState.InProgress;
                case ObserverStatus.Available:
                    return ValueRequestState.Success;
                default:
                    return ValueRequestState.Error;
            }
        }

        /// <summary>
        /// As <see cref="Convert(ObserverStatus)"/>; no status (no observer) gives
        /// <see cref="ValueRequestState.NotSubscribed"/>.
        /// </summary>
        public static ValueRequestState Convert(this ObserverStatus? status)
        {
            return status.HasValue ? Convert(status.Value) : ValueRequestState.NotSubscribed;
        }
    }
}
