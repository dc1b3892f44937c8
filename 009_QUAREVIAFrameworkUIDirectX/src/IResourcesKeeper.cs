namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Clears kept resources
    /// Used for memory optimization purpose
    /// </summary>
    internal interface IResourcesKeeper
    {
        /// <summary>
        /// Anything dropped here must be recreatable when it is next needed.
        /// </summary>
        void ClearResources();
    }
}
