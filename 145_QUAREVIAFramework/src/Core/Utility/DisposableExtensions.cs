using System;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Disposing of a field that may be unset.
    /// </summary>
    public static class DisposableExtensions
    {
        /// <summary>
        /// Disposes the object when there is one and clears the field that holds it, so a second call does nothing.
        /// </summary>
        public static void DisposeIfNotNull<T>(this T disposable, ref T field) where T : class, IDisposable
        {
            if (disposable != null)
                disposable.Dispose();
            field = null;
        }
    }
}
