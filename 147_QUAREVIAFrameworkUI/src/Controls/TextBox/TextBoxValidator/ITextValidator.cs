namespace QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator
{
    /// <summary>
    /// Decides which texts a text entry field accepts, and brings an accepted text into its
    /// canonical form.
    /// </summary>
    public interface ITextValidator
    {
        /// <summary>
        /// Returns whether <paramref name="text"/> is acceptable, also as an unfinished entry
        /// (e.g. a lone minus sign while a negative number is being typed).
        /// </summary>
        bool IsValid(string text);

        /// <summary>
        /// Returns <paramref name="text"/> in its canonical form.
        /// </summary>
        string Normalize(string text);
    }
}
