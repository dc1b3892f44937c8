using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// A cell whose editor takes the keyboard focus when the cell becomes the focused cell of the
    /// grid (by a click or by <see cref="Cell.Focus"/>).
    /// </summary>
    public abstract class FocusableControlHostCell : ControlHostCell
    {
        /// <summary>Creates a cell hosting <paramref name="control"/>.</summary>
        protected FocusableControlHostCell(Control control)
            : base(control)
        {
        }

        /// <summary>Moves the keyboard focus to the editor.</summary>
        protected virtual void FocusHostedControl()
        {
            if (!Control.Focused && Control.CanFocus)
            {
                Control.Focus();
            }
        }

        /// <inheritdoc />
        protected internal override void DoEnter()
        {
            base.DoEnter();
            FocusHostedControl();
        }
    }
}
