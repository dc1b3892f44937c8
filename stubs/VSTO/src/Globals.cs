// Stand-in for the Globals class the Office host's add-in runtime (VSTO) generates for an add-in:
// the way the add-in's code reaches its ThisAddIn.

namespace Excel2IC
{
    /// <summary>
    /// The add-in's globals: its <see cref="ThisAddIn"/>, set when the Office host loads the add-in.
    /// </summary>
    public static class Globals
    {
        /// <summary>The loaded add-in.</summary>
        public static ThisAddIn ThisAddIn { get; set; }
    }
}
