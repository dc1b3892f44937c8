using QUAREVIA.Framework.UI.Controls.Button;

namespace QUAREVIA.Framework.UI.Controls.Table.Columns
{
    /// <summary>
    /// A two-state button drawn by a table into its cells (see <see cref="Grid.ButtonImageCache"/>): it
    /// takes no focus, and the table sets whether it is pushed in through its state.
    /// </summary>
    public class InTableToggleButton : InTableButton
    {
        /// <summary>Creates the button.</summary>
        public InTableToggleButton()
        {
            Toggle2 = true;
        }
    }
}
