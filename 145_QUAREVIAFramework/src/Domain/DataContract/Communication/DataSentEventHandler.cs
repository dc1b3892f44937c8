namespace QUAREVIA.Framework.Domain.DataContract.Communication
{
    /// <summary>
    /// Handles the event telling that data has been sent.
    /// </summary>
    public delegate void DataSentEventHandler(object sender, DataSentEventArgs e);
}
