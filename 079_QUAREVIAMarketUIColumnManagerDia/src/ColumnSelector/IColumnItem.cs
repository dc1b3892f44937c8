using System.Collections.Generic;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector
{
    /// <summary>
    /// Defines contract of a column item shown in the dialog.
    /// </summary>
    public interface IColumnItem : IDialogItem
    {
        /// <summary>
        /// Gets the column type.
        /// </summary>
        ColumnTypeId TypeId { get; }

        /// <summary>
        /// Gets the column name (this method is deprecated. use <see cref="CustomName"/>)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the column short name.
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Gets the column long name.
        /// </summary>
        string LongName { get; }

        /// <summary>
        /// Gets the column custom name.
        /// </summary>
        string CustomName { get; }

        /// <summary>
        /// Gets the column description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the column Prefix.
        /// </summary>
        string Prefix { get; }

        /// <summary>
        /// Gets the column visual parameters.
        /// </summary>
        VisualParameters VisualParameters { get; }

        /// <summary>
        /// Determines whether this column matches the filter words.
        /// </summary>
        bool IsMatch(IList<string> filterWords);
    }
}
