namespace QUAREVIA.Framework.UI.BrandingContract
{
    /// <summary>
    /// Read access to the client's configuration INI file, through which an installation can
    /// override the values of its brand.
    /// </summary>
    public interface IIniFileAccessor
    {
        /// <summary>
        /// Returns the value of <paramref name="iniKey"/> in <paramref name="iniSection"/>, or
        /// <paramref name="defaultValue"/> when the file has no such key.
        /// </summary>
        string ReadString(string iniSection, string iniKey, string defaultValue);
    }
}
