namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Provides access to the rendering engine
    /// </summary>
    public interface IDirectXEngineManager
    {
        /// <summary>
        /// Gets external or internal rendering engine
        /// </summary>
        DirectXEngine GetEngine();
    }
}
