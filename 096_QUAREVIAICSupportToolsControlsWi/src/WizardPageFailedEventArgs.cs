using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Provides data for the wizard pages PageFailed events.
    /// </summary>
    public sealed class WizardPageFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes WizardPageFailedEventArgs instance.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when error is null.</exception>
        public WizardPageFailedEventArgs(Exception error)
        {
            // Null is rejected here so handlers can read Error.Message without checking. The form
            // shows that message on the error page.
            _error = QUAREVIAUtils.EnsureArgumentNotNull(error, "error");
        }

        #region Error

        /// <summary>
        /// Gets the error of the completed wizard page.
        /// </summary>
        public Exception Error
        {
            get { return _error; }
        }

        private readonly Exception _error;

        #endregion
    }
}
