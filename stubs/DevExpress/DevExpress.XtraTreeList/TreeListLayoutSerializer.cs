// Stands in for the DevExpress library: saves and restores the column layout of a tree list.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList
{
    /// <summary>Writes the columns' widths, visible indexes and fixed styles as XML, and reads them back onto the columns of the same names.</summary>
    internal static class TreeListLayoutSerializer
    {
        private const string RootName = "TreeListLayout";

        /// <summary>Writes the layout of a tree list's columns to a stream.</summary>
        public static void Save(TreeList treeList, Stream stream)
        {
            var root = new XElement(RootName);
            foreach (TreeListColumn column in treeList.Columns)
            {
                root.Add(new XElement("Column",
                    new XAttribute("Index", column.AbsoluteIndex),
                    new XAttribute("Name", column.Name ?? string.Empty),
                    new XAttribute("FieldName", column.FieldName ?? string.Empty),
                    new XAttribute("Width", column.Width),
                    new XAttribute("VisibleIndex", column.VisibleIndex),
                    new XAttribute("Fixed", column.Fixed)));
            }
            new XDocument(root).Save(stream);
        }

        /// <summary>Reads a layout written by <see cref="Save"/> onto the matching columns: by name, else by field name, else by index.</summary>
        public static void Restore(TreeList treeList, Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            if (root == null || root.Name != RootName)
                throw new InvalidDataException("The stream holds no tree list layout.");
            var entries = root.Elements("Column").Select(e => new
            {
                Column = findColumn(treeList, (string)e.Attribute("Name"), (string)e.Attribute("FieldName"), (int?)e.Attribute("Index") ?? -1),
                Width = (int?)e.Attribute("Width"),
                VisibleIndex = (int?)e.Attribute("VisibleIndex") ?? -1,
                Fixed = (string)e.Attribute("Fixed")
            }).Where(e => e.Column != null).ToList();
            foreach (var entry in entries)
            {
                if (entry.Width.HasValue)
                    entry.Column.Width = entry.Width.Value;
                FixedStyle fixedStyle;
                if (Enum.TryParse(entry.Fixed, out fixedStyle))
                    entry.Column.Fixed = fixedStyle;
                entry.Column.VisibleIndex = -1;
            }
            foreach (var entry in entries.Where(e => e.VisibleIndex >= 0).OrderBy(e => e.VisibleIndex))
                entry.Column.VisibleIndex = entry.VisibleIndex;
        }

        private static TreeListColumn findColumn(TreeList treeList, string name, string fieldName, int index)
        {
            if (!string.IsNullOrEmpty(name))
            {
                TreeListColumn byName = treeList.Columns.FirstOrDefault(c => c.Name == name);
                if (byName != null)
                    return byName;
            }
            if (!string.IsNullOrEmpty(fieldName))
            {
                var byField = treeList.Columns.Where(c => c.FieldName == fieldName).ToList();
                if (byField.Count == 1)
                    return byField[0];
            }
            return index >= 0 && index < treeList.Columns.Count ? treeList.Columns[index] : null;
        }
    }
}
