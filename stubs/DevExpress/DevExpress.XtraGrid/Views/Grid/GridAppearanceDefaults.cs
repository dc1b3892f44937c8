// Stands in for the DevExpress grid: the colours a view paints with where its appearances set none, and how appearances are layered.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>The system colours a view paints with where its appearances set none, and the layering of appearances.</summary>
    internal static class GridAppearanceDefaults
    {
        /// <summary>A new appearance with a back and fore colour.</summary>
        public static AppearanceObject Create(Color backColor, Color foreColor)
        {
            var appearance = new AppearanceObject();
            appearance.BackColor = backColor;
            appearance.ForeColor = foreColor;
            return appearance;
        }

        /// <summary>Rows.</summary>
        public static AppearanceObject Row => Create(SystemColors.Window, SystemColors.WindowText);

        /// <summary>Headers and the indicator.</summary>
        public static AppearanceObject Header => Create(SystemColors.Control, SystemColors.ControlText);

        /// <summary>The focused row of a focused grid.</summary>
        public static AppearanceObject FocusedRow => Create(SystemColors.Highlight, SystemColors.HighlightText);

        /// <summary>Selected rows of a focused grid.</summary>
        public static AppearanceObject SelectedRow => Create(Color.FromArgb(SystemColors.Highlight.R / 2 + 127, SystemColors.Highlight.G / 2 + 127, SystemColors.Highlight.B / 2 + 127), SystemColors.WindowText);

        /// <summary>Selected rows of an unfocused grid.</summary>
        public static AppearanceObject HideSelectionRow => Create(SystemColors.Control, SystemColors.ControlText);

        /// <summary>The focused cell.</summary>
        public static AppearanceObject FocusedCell => Create(SystemColors.Window, SystemColors.WindowText);

        /// <summary>The space below the rows.</summary>
        public static AppearanceObject Empty => Create(SystemColors.Window, SystemColors.WindowText);

        /// <summary>Copies onto <paramref name="target"/> each value <paramref name="source"/> sets.</summary>
        public static void Combine(AppearanceObject target, AppearanceObject source)
        {
            if (source == null)
                return;
            AppearanceOptions options = source.Options;
            if (options.UseBackColor && !source.BackColor.IsEmpty)
            {
                target.BackColor = source.BackColor;
                target.BackColor2 = source.BackColor2;
                target.GradientMode = source.GradientMode;
            }
            if (options.UseForeColor && !source.ForeColor.IsEmpty)
                target.ForeColor = source.ForeColor;
            if (options.UseFont)
                target.Font = source.Font;
            if (options.UseTextOptions)
            {
                target.TextOptions.Assign(source.TextOptions);
                target.Options.UseTextOptions = true;
            }
            if (!source.BorderColor.IsEmpty)
                target.BorderColor = source.BorderColor;
        }

        /// <summary>A new appearance made of layers, the later winning.</summary>
        public static AppearanceObject Layer(params AppearanceObject[] layers)
        {
            var result = new AppearanceObject();
            foreach (AppearanceObject layer in layers)
                Combine(result, layer);
            return result;
        }
    }
}
