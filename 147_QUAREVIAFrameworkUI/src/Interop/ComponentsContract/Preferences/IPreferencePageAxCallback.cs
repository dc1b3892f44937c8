namespace QUAREVIA.Framework.Interop.ComponentsContract.Preferences
{
    /// <summary>
    /// The host's side of a preferences page (<see cref="IPreferencePageAx"/>).
    /// </summary>
    public interface IPreferencePageAxCallback
    {
        /// <summary>The user changed something on the page; the dialog enables its Apply button.</summary>
        void OnModified();

        /// <summary>Applying the page changed the colours of all windows.</summary>
        void OnGlobalColorsApplied();

        /// <summary>Applying the page changed the fonts of all windows.</summary>
        void OnGlobalFontsApplied();
    }
}
