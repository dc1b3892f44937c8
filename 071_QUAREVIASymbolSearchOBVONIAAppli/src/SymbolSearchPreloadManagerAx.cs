/*
 * Provides a COM-visible preload manager whose Preload has an empty body, so preloading this
 * component runs no code.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System.Runtime.InteropServices;

    using QUAREVIA.Framework.Interop.ComponentsContract;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

    /// <summary>
    /// The <see cref="SymbolSearchPreloadManagerAx"/> class.
    /// </summary>
    [ComVisible(true), ComponentVersion("1.0")]
    public sealed class SymbolSearchPreloadManagerAx : IPreloadManagerAx
    {
        void IPreloadManagerAx.Preload()
        {
        }
    }
}
