namespace QUAREVIA.Framework.Domain.DataContract.Observers
{
    /// <summary>
    /// An object whose owner must give it back when it is no longer used.
    /// </summary>
    public interface IReleasable
    {
        /// <summary>
        /// Gives the object back; it must not be used afterwards.
        /// </summary>
        void Release();
    }
}
