// Stands in for the DevExpress grid: saves and restores the layout of a column view as XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Writes a view's columns (name, field, caption, shown position, width, sorting, editing and sorting
    /// options, cell alignment and font) and the view's
    /// own parts, such as bands, to XML, and reads them back onto the view's columns by name, else
    /// by field; a listed column the view lacks is added.
    /// </summary>
    internal static class ViewLayoutSerializer
    {
        private static readonly System.Drawing.FontConverter FontConverter = new System.Drawing.FontConverter();

        private const string RootElement = "GridLayout";

        /// <summary>Writes the layout of a view.</summary>
        public static void Save(ColumnView view, Stream stream)
        {
            // This stub writes its own GridLayout element with a fixed set of column attributes.
            // The DevExpress grid writes layouts in its XtraSerializer XML format, and that layout
            // also stores view settings such as grouping and the filter, which this stub neither
            // writes nor restores.
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement(RootElement);
                writer.WriteAttributeString("Version", view.LayoutVersionCore ?? string.Empty);
                writer.WriteStartElement("Columns");
                List<GridColumn> shown = view.GetVisibleColumnsCore();
                var sorted = view.SortInfo.Select(info => info.Column).ToList();
                foreach (GridColumn column in view.Columns)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Name", column.Name ?? string.Empty);
                    writer.WriteAttributeString("FieldName", column.FieldName);
                    writer.WriteAttributeString("Caption", column.Caption ?? string.Empty);
                    writer.WriteAttributeString("VisibleIndex", shown.IndexOf(column).ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("Width", column.Width.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("SortOrder", column.SortOrder.ToString());
                    writer.WriteAttributeString("SortIndex", sorted.IndexOf(column).ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("SortMode", column.SortMode.ToString());
                    writer.WriteAttributeString("AllowEdit", column.OptionsColumn.AllowEdit.ToString());
                    writer.WriteAttributeString("AllowSort", column.OptionsColumn.AllowSort.ToString());
                    if (column.AppearanceCell.Options.UseTextOptions)
                        writer.WriteAttributeString("HAlignment", column.AppearanceCell.TextOptions.HAlignment.ToString());
                    if (column.AppearanceCell.Options.UseFont)
                        writer.WriteAttributeString("Font", FontConverter.ConvertToInvariantString(column.AppearanceCell.Font));
                    view.SaveColumnLayout(column, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                view.SaveViewLayout(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>Reads a layout written by <see cref="Save"/> onto a view, then raises LayoutUpgrade when it was saved under another version.</summary>
        public static void Restore(ColumnView view, Stream stream)
        {
            var document = new XmlDocument();
            document.Load(stream);
            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != RootElement)
                return;
            string savedVersion = root.GetAttribute("Version");
            view.BeginUpdate();
            view.BeginDataUpdate();
            try
            {
                view.RestoreViewLayout(root);
                var restored = new HashSet<GridColumn>();
                var shown = new List<KeyValuePair<int, GridColumn>>();
                var sorted = new List<KeyValuePair<int, GridColumnSortInfo>>();
                foreach (XmlElement element in root.SelectNodes("Columns/Column").OfType<XmlElement>())
                {
                    GridColumn column = findColumn(view, element.GetAttribute("Name"), element.GetAttribute("FieldName")) ?? addColumn(view, element);
                    if (column == null || !restored.Add(column))
                        continue;
                    if (int.TryParse(element.GetAttribute("Width"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int width))
                        column.Width = width;
                    if (int.TryParse(element.GetAttribute("VisibleIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int visibleIndex) && visibleIndex >= 0)
                        shown.Add(new KeyValuePair<int, GridColumn>(visibleIndex, column));
                    if (Enum.TryParse(element.GetAttribute("SortOrder"), out ColumnSortOrder sortOrder) && sortOrder != ColumnSortOrder.None
                        && int.TryParse(element.GetAttribute("SortIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int sortIndex))
                    {
                        sorted.Add(new KeyValuePair<int, GridColumnSortInfo>(sortIndex, new GridColumnSortInfo(column, sortOrder)));
                    }
                    view.RestoreColumnLayout(column, element);
                }
                if (view.RemoveOldColumnsOnRestore)
                {
                    foreach (GridColumn column in view.Columns.Where(column => !restored.Contains(column)).ToList())
                        view.Columns.Remove(column);
                }
                foreach (GridColumn column in view.Columns.Where(restored.Contains).ToList())
                    column.Visible = false;
                foreach (KeyValuePair<int, GridColumn> pair in shown.OrderBy(pair => pair.Key))
                    pair.Value.VisibleIndex = view.ShownColumns.Count;
                view.SortInfo.AddRange(sorted.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToArray());
            }
            finally
            {
                view.EndDataUpdate();
                view.EndUpdate();
            }
            if (savedVersion != (view.LayoutVersionCore ?? string.Empty))
                view.RaiseLayoutUpgrade(new LayoutUpgadeEventArgs(savedVersion));
        }

        private static GridColumn findColumn(ColumnView view, string name, string fieldName)
        {
            if (!string.IsNullOrEmpty(name))
            {
                GridColumn byName = view.Columns.FirstOrDefault(column => column.Name == name);
                if (byName != null)
                    return byName;
            }
            return view.Columns.ColumnByFieldName(fieldName);
        }

        /// <summary>Adds the listed column the view lacks, as it was saved; a column without a field is not added.</summary>
        private static GridColumn addColumn(ColumnView view, XmlElement element)
        {
            string fieldName = element.GetAttribute("FieldName");
            if (string.IsNullOrEmpty(fieldName))
                return null;
            GridColumn column = view.CreateColumn();
            column.FieldName = fieldName;
            column.Name = element.GetAttribute("Name");
            column.Caption = element.GetAttribute("Caption");
            if (Enum.TryParse(element.GetAttribute("SortMode"), out ColumnSortMode sortMode))
                column.SortMode = sortMode;
            if (bool.TryParse(element.GetAttribute("AllowEdit"), out bool allowEdit))
                column.OptionsColumn.AllowEdit = allowEdit;
            if (Enum.TryParse(element.GetAttribute("AllowSort"), out DefaultBoolean allowSort))
                column.OptionsColumn.AllowSort = allowSort;
            if (Enum.TryParse(element.GetAttribute("HAlignment"), out HorzAlignment alignment))
            {
                column.AppearanceCell.Options.UseTextOptions = true;
                column.AppearanceCell.TextOptions.HAlignment = alignment;
            }
            if (element.HasAttribute("Font"))
                column.AppearanceCell.Font = (System.Drawing.Font)FontConverter.ConvertFromInvariantString(element.GetAttribute("Font"));
            view.Columns.Add(column);
            return column;
        }
    }
}
