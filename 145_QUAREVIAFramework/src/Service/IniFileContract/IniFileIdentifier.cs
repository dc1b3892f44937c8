namespace QUAREVIA.Framework.Service.IniFileContract
{
    /// <summary>
    /// Which of the application's ini files a value is read from or written to.
    /// </summary>
    public enum IniFileIdentifier
    {
        /// <summary>The main ini file itself.</summary>
        None,

        /// <summary>The file the application chooses for the section.</summary>
        Auto
    }
}
