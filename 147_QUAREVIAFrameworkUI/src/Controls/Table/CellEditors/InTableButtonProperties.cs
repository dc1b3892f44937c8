using QUAREVIA.Framework.UI.Controls.Table.Grid;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>The in-table options of a button editor's buttons.</summary>
    public class InTableButtonProperties
    {
        /// <summary>Whether the buttons are painted with the cell's back appearance rather than their own.</summary>
        public bool UseBackAppearance { get; set; }

        /// <summary>The cache the buttons' faces are drawn from, or null to draw them the default way.</summary>
        public ButtonImageCache ButtonImages { get; set; }

        /// <summary>Copies the options of <paramref name="source"/>.</summary>
        internal void Assign(InTableButtonProperties source)
        {
            UseBackAppearance = source.UseBackAppearance;
            ButtonImages = source.ButtonImages;
        }
    }
}
