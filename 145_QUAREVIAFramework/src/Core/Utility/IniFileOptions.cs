using System;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>How an <see cref="IniFile"/> read treats the key.</summary>
    [Flags]
    public enum IniFileOptions
    {
        /// <summary>The value is read as it is; a missing key gives the default.</summary>
        None = 0,

        /// <summary>Nothing is logged about the read.</summary>
        NoOut = 1,

        /// <summary>
        /// A missing key is written to the file with the default value, marked as a default (see
        /// <see cref="IniFile.DefaultValueMarkers"/>), so the user finds it there.
        /// </summary>
        CreateDefaultMissingResources = 2,

        /// <summary>
        /// The value counts only when the licence signature of the file vouches for it. No
        /// signature can be verified here, so such a read always gives the default.
        /// </summary>
        LicanceSignatureRequired = 4,
    }
}
