// Stands in for the DevExpress grid: the control that hosts a view over a data source.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid
{
    /// <summary>A grid: it shows its data source through its main view, whose kind comes from the registered view kinds.</summary>
    public class GridControl : BaseControl, IPrintable
    {
        /// <summary>The handle of no row.</summary>
        public const int InvalidRowHandle = int.MinValue + 1;

        /// <summary>Raised for a key the grid is about to handle.</summary>
        public event KeyEventHandler ProcessGridKey;

        /// <summary>The rows shown.</summary>
        public object DataSource { get; set; }

        /// <summary>The view showing the rows.</summary>
        public BaseView MainView { get; set; }

        /// <summary>The views of the grid.</summary>
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        /// <summary>The editor settings the grid's columns use.</summary>
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        /// <summary>Whether the grid or its editor has the focus.</summary>
        public bool IsFocused => ContainsFocus;

        /// <summary>Stops repainting until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate() { throw new NotImplementedException(); }

        /// <summary>Ends a <see cref="BeginUpdate"/>.</summary>
        public void EndUpdate() { throw new NotImplementedException(); }

        /// <summary>Registers the view kinds the grid can create.</summary>
        protected virtual void RegisterAvailableViewsCore(InfoCollection collection) { throw new NotImplementedException(); }

        /// <summary>Raises a key down of the active editor.</summary>
        protected virtual void RaiseEditorKeyDown(KeyEventArgs e) { throw new NotImplementedException(); }

        /// <summary>Raises a key press of the active editor.</summary>
        protected virtual void RaiseEditorKeyPress(KeyPressEventArgs e) { throw new NotImplementedException(); }

        internal void OnProcessGridKey(KeyEventArgs e)
        {
            ProcessGridKey?.Invoke(this, e);
        }
    }

    /// <summary>The views of a grid.</summary>
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        /// <summary>Adds several views.</summary>
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
                Add(view);
        }
    }

    /// <summary>How a column sorts.</summary>
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    /// <summary>Comparisons of a format condition.</summary>
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    /// <summary>An appearance applied to cells or rows whose value meets a condition.</summary>
    public class StyleFormatCondition
    {
        public Columns.GridColumn Column { get; set; }
        public bool ApplyToRow { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public Utils.AppearanceObjectEx Appearance { get; } = new Utils.AppearanceObjectEx();
    }

    /// <summary>The format conditions of a view.</summary>
    public class StyleFormatConditionCollection : Collection<StyleFormatCondition>
    {
    }
}
