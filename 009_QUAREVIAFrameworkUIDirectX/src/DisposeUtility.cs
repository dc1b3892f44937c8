using System;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Utility class that contains common IDispose-operation code.
    /// </summary>
    static class DisposeUtility
    {
        #region Disposing members

        /// <summary>
        /// Disposes a specified disposable object.
        /// </summary>
        /// <typeparam name="T">Type of disposable object.</typeparam>
        /// <param name="disposable">Disposable object. May be null.</param>
        public static void Dispose<T>(ref T disposable)
            where T: class, IDisposable
        {
            // A null reference is a no-op, so calling this twice on the same field is harmless.
            if( disposable != null )
            {
                disposable.Dispose();
                // Clearing the caller's reference through ref keeps a later call from disposing
                // the same object again.
                disposable = null;
            }
        }

        #endregion
    }
}
