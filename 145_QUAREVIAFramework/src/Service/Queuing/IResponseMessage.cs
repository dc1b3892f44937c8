namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// A response message.
    /// </summary>
    public interface IResponseMessage
    {
    }
}
