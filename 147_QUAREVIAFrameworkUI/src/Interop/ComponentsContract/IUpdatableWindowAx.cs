namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// A window the host may update in place with the archive of a window it was asked to open
    /// (see <see cref="UpdateWindowModeAx"/>), instead of creating another one.
    /// </summary>
    public interface IUpdatableWindowAx
    {
        /// <summary>
        /// Applies the archive that was passed to the host when the window opening was requested.
        /// </summary>
        void UpdateFromArchive(byte[] data);
    }
}
