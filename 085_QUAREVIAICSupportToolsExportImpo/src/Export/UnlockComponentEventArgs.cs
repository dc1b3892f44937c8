using System;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Represents the data for the <see cref="SelectComponentsToIncludePageControl.UnlockSelectedComponent"/> event.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    internal sealed class UnlockComponentEventArgs : EventArgs
    {
        #region Private members

        /// <summary>Container variable for the <see cref="Password"/> property.</summary>
        private readonly string _password;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnlockComponentEventArgs"/> class.
        /// </summary>
        /// <param name="password">The password that should be used to unlock a component.</param>
        public UnlockComponentEventArgs(string password)
        {
            // Stored exactly as given, with no null or empty check. The unlock handler passes it
            // unchanged to the data source's unlock call.
            _password = password;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the password that should be used to unlock a component.
        /// </summary>
        public string Password
        {
            // Read-only after construction, so every handler of one raised event sees the same
            // value.
            get { return _password; }
        }

        #endregion
    }
}
