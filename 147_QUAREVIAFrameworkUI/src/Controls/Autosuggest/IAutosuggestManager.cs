using System.Threading;
using System.Threading.Tasks;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// Finds the suggestions for a text and remembers the entries the user made.
    /// </summary>
    public interface IAutosuggestManager
    {
        /// <summary>Gets whether suggestions can be given.</summary>
        bool Available { get; }

        /// <summary>Remembers an entry the user made.</summary>
        void AddMruItem(string text);

        /// <summary>
        /// Returns a task (not yet started) that finds the suggestions for <paramref name="text"/>.
        /// </summary>
        Task<AutosuggestTextItem[]> GetAutosuggestItemsAsync(string text, CancellationToken cancellationToken);
    }
}
