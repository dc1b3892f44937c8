using System;

namespace QUAREVIA.Framework.Interop.ComponentsContract.Preferences
{
    /// <summary>
    /// A page of the host's preferences dialog as the host drives it: it hands the page its
    /// callback, initializes it for the window (instance) and group the dialog was opened for, and
    /// applies it when the user confirms.
    /// </summary>
    public interface IPreferencePageAx
    {
        /// <summary>Hands the page the host's side.</summary>
        void SetCallback(IPreferencePageAxCallback callback);

        /// <summary>Fills the page with the preferences of <paramref name="instanceId"/> in <paramref name="groupName"/>.</summary>
        void Initialize(Guid instanceId, string groupName);

        /// <summary>Saves what the user chose on the page.</summary>
        void Apply();
    }
}
