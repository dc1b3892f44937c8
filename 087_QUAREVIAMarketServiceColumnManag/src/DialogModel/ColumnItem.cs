/*
 * Adapts a metadata Column into a column-selector item. The identifying and text properties,
 * filter matching and ordering all delegate to the wrapped Column, while the visual parameters and
 * custom name are held exactly as given at construction.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    internal sealed class ColumnItem : DialogItemBase, IColumnItem, IComparable<ColumnItem>
    {
        private readonly Column _column;
        private readonly VisualParameters _visualParameters;

        /// <summary>
        /// Only column is checked for null; visualParameters and customName are stored unchecked,
        /// so either may be null.
        /// </summary>
        public ColumnItem(Column column, VisualParameters visualParameters, string customName)
        {
            _column = column.EnsureArgumentNotNull("column");
            _visualParameters = visualParameters;
            CustomName = customName;
        }


        #region IColumnItem Members

        public ColumnTypeId TypeId { get { return _column.TypeId; } }
        public string? Name { get { return _column.Name; } }
        public string? ShortName { get { return _column.ShortName; } }
        public string? LongName { get { return _column.LongName; } }
        public string? CustomName { get; private set; }
        public string? Description { get { return _column.Description; } }
        public string? Prefix { get { return _column.Prefix; } }

        public VisualParameters VisualParameters {get {return _visualParameters; } }

        public bool IsMatch(IList<string> filterWords)
        {
            return _column.IsMatch(filterWords);
        }
        #endregion

        #region Implementation of IComparable<in ColumnItem>
        /// <summary>
        /// A null other sorts before this item (result 1); otherwise the order is whatever
        /// Column.CompareTo defines.
        /// </summary>
        public int CompareTo(ColumnItem? other)
        {
            if (other == null)
                return 1;

            return _column.CompareTo(other._column);
        }
        #endregion
    }
}
