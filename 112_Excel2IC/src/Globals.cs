namespace Excel2IC
{
    /// <summary>
    /// The add-in's globals (as the add-in project's designer code gives them): the loaded
    /// <see cref="ThisAddIn"/>.
    /// </summary>
    internal static class Globals
    {
        /// <summary>The loaded add-in; set as it starts up.</summary>
        public static ThisAddIn ThisAddIn { get; set; }
    }
}
