using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>Helpers for dialogs built around vertical grids.</summary>
    public static class VerticalLayoutDialogUtil
    {
        /// <summary>
        /// Changes the font of a dialog that holds vertical grids. The layout of the dialog and of
        /// every grid in it is suspended while <paramref name="applyFont"/> runs, so the grids lay
        /// out once with the new font; <paramref name="afterFontApplied"/> then runs with the new
        /// layout in place (typically to resize the dialog to the grids' preferred size).
        /// </summary>
        public static void ApplyDialogFont(this Form dialog, Action applyFont, Action afterFontApplied)
        {
            dialog.VerifyArgumentNotNull(nameof(dialog));
            applyFont.VerifyArgumentNotNull(nameof(applyFont));

            var grids = new List<VerticalGridControl>();
            collectGrids(dialog, grids);

            dialog.SuspendLayout();
            foreach (var grid in grids)
            {
                grid.SuspendGridLayout();
            }
            try
            {
                applyFont();
            }
            finally
            {
                foreach (var grid in grids)
                {
                    grid.ResumeGridLayout();
                }
                dialog.ResumeLayout(true);
            }

            afterFontApplied?.Invoke();
        }

        private static void collectGrids(Control control, List<VerticalGridControl> grids)
        {
            var grid = control as VerticalGridControl;
            if (grid != null)
            {
                grids.Add(grid);
            }
            foreach (Control child in control.Controls)
            {
                collectGrids(child, grids);
            }
        }
    }
}
