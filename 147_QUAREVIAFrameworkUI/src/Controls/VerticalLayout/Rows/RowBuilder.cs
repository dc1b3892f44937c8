using System.Collections;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Builds the usual rows of a property grid: a caption in column 0 and value cells in the other
    /// columns, one per column or one spanning them all.
    /// </summary>
    public static class RowBuilder
    {
        /// <summary>A row showing only <paramref name="caption"/>, spanning all columns.</summary>
        public static Row CreateRow(string caption)
        {
            return new Row(new PropertyGridCellFactory(caption, null, true));
        }

        /// <summary>A row with a caption and one value cell per value column.</summary>
        public static Row CreatePropertyGridRow(string caption, ICellFactory cellFactory)
        {
            return CreatePropertyGridRow(caption, cellFactory, false);
        }

        /// <summary>A row with a caption and value cells; <paramref name="isSpanned"/> makes one cell span all value columns.</summary>
        public static Row CreatePropertyGridRow(string caption, ICellFactory cellFactory, bool isSpanned)
        {
            cellFactory.VerifyArgumentNotNull(nameof(cellFactory));
            return new Row(new PropertyGridCellFactory(caption, cellFactory.CreateCell, isSpanned));
        }

        /// <summary>A row with a caption indented by <paramref name="indent"/> levels and one value cell per value column.</summary>
        public static Row CreatePropertyGridRow(string caption, int indent, ICellFactory cellFactory)
        {
            var row = CreatePropertyGridRow(caption, cellFactory, false);
            row.HeaderIndent = (uint)System.Math.Max(0, indent);
            return row;
        }

        /// <summary>
        /// A row with a caption and value cells (as <see cref="CreatePropertyGridRow(string, ICellFactory, bool)"/>)
        /// followed by one child row per option, each with radio buttons. Options are per value
        /// column, so each column has its own choice, unless
        /// <paramref name="ignoreFirstCheckBoxRadioButton"/> is true: then one set of radio buttons
        /// spans all value columns and only the first value column carries a choice.
        /// </summary>
        public static RadioButtonRow CreatePropertyGridRadioRow(string caption, ICellFactory cellFactory, bool isSpanned,
            string[] options, IList values, bool ignoreFirstCheckBoxRadioButton = false)
        {
            cellFactory.VerifyArgumentNotNull(nameof(cellFactory));
            verifyOptions(options, values);

            var row = new RadioButtonRow(new PropertyGridCellFactory(caption, cellFactory.CreateCell, isSpanned));
            for (int index = 0; index < options.Length; index++)
            {
                row.ChildRows.Add(new SingleRadioOptionRow(options[index], values[index], ignoreFirstCheckBoxRadioButton));
            }
            return row;
        }

        /// <summary>
        /// A collapsible group row titled <paramref name="caption"/> with one radio option row per
        /// option; <paramref name="isSpanned"/> makes one set of radio buttons span all value columns.
        /// </summary>
        public static RadioButtonGroupRow CreatePropertyGridRadioGroup(string caption, string[] options, IList values, bool isSpanned)
        {
            verifyOptions(options, values);

            var row = new RadioButtonGroupRow(caption);
            for (int index = 0; index < options.Length; index++)
            {
                row.ChildRows.Add(new SingleRadioOptionRow(options[index], values[index], isSpanned));
            }
            return row;
        }

        private static void verifyOptions(string[] options, IList values)
        {
            options.VerifyArgumentNotNull(nameof(options));
            values.VerifyArgumentNotNull(nameof(values));
            QUAREVIAUtils.VerifyArgument(options.Length == values.Count, "Every radio option needs one value.");
        }
    }
}
