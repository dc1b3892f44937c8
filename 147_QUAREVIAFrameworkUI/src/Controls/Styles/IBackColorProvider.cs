using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Styles
{
    /// <summary>
    /// Something whose background colour other elements take their colours from.
    /// </summary>
    public interface IBackColorProvider
    {
        /// <summary>Gets the background colour.</summary>
        Color BackColor { get; }
    }
}
