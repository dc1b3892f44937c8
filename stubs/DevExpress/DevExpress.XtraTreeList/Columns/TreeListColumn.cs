// Stands in for the DevExpress library: the columns of a tree list.
using System;
using System.Collections.ObjectModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>A column of a tree list, bound to a field of the nodes' data.</summary>
    public class TreeListColumn : IDisposable
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string CustomizationCaption { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public object Tag { get; set; }
        public FixedStyle Fixed { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public AppearanceObjectEx AppearanceCell { get; } = new AppearanceObjectEx();
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

        /// <summary>The column's position among all columns.</summary>
        public int AbsoluteIndex { get; internal set; } = -1;

        /// <summary>The tree list of the column.</summary>
        public TreeList TreeList { get; internal set; }

        /// <summary>Sets the width to the widest cell.</summary>
        public void BestFit()
        {
            throw new NotImplementedException();
        }

        /// <summary>Takes the column out of its tree list.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The columns of a tree list.</summary>
    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        /// <summary>Adds a column.</summary>
        public TreeListColumn Add()
        {
            throw new NotImplementedException();
        }

        /// <summary>Adds a column bound to a field.</summary>
        public TreeListColumn AddField(string fieldName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Adds several columns.</summary>
        public void AddRange(TreeListColumn[] columns)
        {
            throw new NotImplementedException();
        }

        /// <summary>The column bound to a field, or null.</summary>
        public TreeListColumn ColumnByFieldName(string fieldName)
        {
            throw new NotImplementedException();
        }
    }
}
