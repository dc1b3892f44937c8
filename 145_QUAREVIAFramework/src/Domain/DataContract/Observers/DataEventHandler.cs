namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// Handles an event that carries one piece of data.
    /// </summary>
    /// <typeparam name="T">Type of the data.</typeparam>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">Arguments holding the data.</param>
    public delegate void DataEventHandler<T>(object sender, DataEventArgs<T> e);
}
