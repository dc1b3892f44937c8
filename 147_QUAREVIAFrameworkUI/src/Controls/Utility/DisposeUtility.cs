using System;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Common code of Dispose implementations: disposes a field and clears it, so that disposing
    /// twice is harmless. (Part 009 keeps an internal copy of the same helper for its own use.)
    /// </summary>
    public static class DisposeUtility
    {
        /// <summary>
        /// Disposes <paramref name="disposable"/> when it is not null and sets the caller's
        /// reference to null.
        /// </summary>
        /// <typeparam name="T">Type of the disposable object.</typeparam>
        /// <param name="disposable">Disposable object. May be null.</param>
        /// <returns>Whether an object was disposed.</returns>
        public static bool Dispose<T>(ref T disposable)
            where T : class, IDisposable
        {
            if (disposable == null)
            {
                return false;
            }

            T toDispose = disposable;
            // The reference is cleared first, so a Dispose that reaches this field again sees null.
            disposable = null;
            toDispose.Dispose();
            return true;
        }
    }
}
