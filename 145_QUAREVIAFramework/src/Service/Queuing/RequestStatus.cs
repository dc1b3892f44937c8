namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Status code of a request, as the login server reports it in an error.
    /// </summary>
    public enum RequestStatus
    {
    }
}
