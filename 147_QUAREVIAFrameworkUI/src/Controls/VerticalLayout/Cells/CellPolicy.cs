using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells
{
    /// <summary>
    /// Something placed beside the editor of a <see cref="ControlHostCell"/> (a label, a button),
    /// given to the cell with <see cref="ControlHostCell.ApplyPolicy"/>. It takes a strip of the
    /// cell on the left or on the right, and the editor gets the rest.
    /// </summary>
    public abstract class CellPolicy
    {
        /// <summary>The cell the policy was applied to.</summary>
        internal ControlHostCell Cell { get; private set; }

        /// <summary>Rectangle of the policy's strip in grid content coordinates.</summary>
        internal Rectangle ContentBounds { get; set; }

        internal void AttachTo(ControlHostCell cell)
        {
            cell.VerifyArgumentNotNull(nameof(cell));
            QUAREVIAUtils.Verify(Cell == null || ReferenceEquals(Cell, cell), "The policy is already applied to another cell.");
            Cell = cell;
        }

        /// <summary>Takes the policy's strip from <paramref name="area"/> (content coordinates).</summary>
        internal abstract void Reserve(ref Rectangle area);

        /// <summary>Paints the policy's strip.</summary>
        internal virtual void Paint(Graphics graphics)
        {
        }

        /// <summary>Adds the painted buttons of the policy to <paramref name="buttons"/>.</summary>
        internal virtual void CollectButtons(List<GridButton> buttons)
        {
        }
    }
}
