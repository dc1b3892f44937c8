namespace QUAREVIA.Framework.Domain.Data.ComponentModel
{
    /// <summary>
    /// Kind of text box an editor shows for a configuration property.
    /// </summary>
    public enum TextBoxMode
    {
        /// <summary>
        /// One line of text.
        /// </summary>
        SingleLine = 0,

        /// <summary>
        /// Several lines of text.
        /// </summary>
        MultiLine = 1,
    }
}
