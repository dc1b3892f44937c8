using QUAREVIA.Framework.Core.Utility;
using System;
using System.ComponentModel;
using System.Drawing;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{
    /// <summary>
    /// Immutable container for text style configuration.
    /// </summary>
    sealed class TextStyle : Component
    {
        /// <summary>
        /// Guards against disposing the font twice.
        /// </summary>
        private bool _disposed;
        private readonly Font _font;

        /// <summary>
        /// Initializes new instance of the <see cref="TextStyle"/> class with supplied <paramref name="font"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="font"/> is <c>null</c>.
        /// </exception>
        public TextStyle(Font font)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(font, "font");

            _font = font;
        }

        /// <summary>
        /// Text font.
        /// </summary>
        public Font Font
        {
            get { return _font; }
        }

        #region Component Overrides

        /// <summary>
        /// Releases the unmanaged resources used by this <see cref="TextStyle"/> and optionally releases the 
        /// managed resources.
        /// </summary>
        /// <param name="isDisposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool isDisposing)
        {
            if (_disposed)
                return;

            try
            {
                if (isDisposing)
                {
                    // TextStyle takes ownership of the font and disposes it with itself; the
                    // caller must not pass a font still used elsewhere.
                    _font.Dispose();
                }
            }
            finally
            {
                base.Dispose(isDisposing);
            }
            _disposed = true;
        }

        #endregion // Component Overrides
    }
}
