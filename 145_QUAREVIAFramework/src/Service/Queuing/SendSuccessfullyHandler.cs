namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Handler of a message sent, with the bytes that were sent.
    /// </summary>
    public delegate void SendSuccessfullyHandler(byte[] message);
}
