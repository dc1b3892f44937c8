// Stands in for the DevExpress library: data of the event raised when a saved layout of an older version is restored.
using System;

namespace DevExpress.Utils
{
    /// <summary>Raised when a restored layout carries another layout version than the view.</summary>
    public class LayoutUpgadeEventArgs : EventArgs
    {
        /// <summary>Creates the data for a layout saved under <paramref name="previousVersion"/>.</summary>
        public LayoutUpgadeEventArgs(string previousVersion)
        {
            PreviousVersion = previousVersion;
        }

        /// <summary>The layout version the restored layout was saved with.</summary>
        public string PreviousVersion { get; }
    }

    /// <summary>Handles a layout upgrade.</summary>
    public delegate void LayoutUpgadeEventHandler(object sender, LayoutUpgadeEventArgs e);
}
