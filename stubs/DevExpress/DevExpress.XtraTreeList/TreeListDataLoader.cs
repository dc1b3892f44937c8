// Stands in for the DevExpress library: makes the nodes of a tree list from the records of a data source.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Makes one node per record of a data source. When the records have the key and parent
    /// fields, a record becomes the child of the record whose key its parent field holds; a
    /// record whose parent key is the root value, null or unknown becomes a root node.
    /// </summary>
    internal static class TreeListDataLoader
    {
        /// <summary>The root nodes made from a data source (a list, a list source or any enumerable), in record order.</summary>
        public static List<TreeListNode> CreateNodes(TreeList treeList, object dataSource)
        {
            var roots = new List<TreeListNode>();
            IEnumerable records = dataSource is IListSource listSource ? listSource.GetList() : dataSource as IEnumerable;
            if (records == null || dataSource is string)
                return roots;
            var nodes = new List<TreeListNode>();
            foreach (object record in records)
            {
                if (record != null)
                    nodes.Add(new TreeListNode(treeList) { DataRecord = record });
            }
            if (nodes.Count == 0)
                return roots;
            var byKey = new Dictionary<object, TreeListNode>();
            var parentKeys = new List<object>(nodes.Count);
            foreach (TreeListNode node in nodes)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(node.DataRecord);
                PropertyDescriptor key = find(properties, treeList.KeyFieldName);
                PropertyDescriptor parent = find(properties, treeList.ParentFieldName);
                object keyValue = key?.GetValue(node.DataRecord);
                if (keyValue != null && !byKey.ContainsKey(keyValue))
                    byKey.Add(keyValue, node);
                parentKeys.Add(parent?.GetValue(node.DataRecord));
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                object parentKey = parentKeys[i];
                TreeListNode parentNode;
                if (parentKey == null || Equals(parentKey, treeList.RootValue) || !byKey.TryGetValue(parentKey, out parentNode)
                    || parentNode == nodes[i] || isDescendant(parentNode, nodes[i]))
                    roots.Add(nodes[i]);
                else
                    parentNode.Nodes.Add(nodes[i]);
            }
            return roots;
        }

        private static PropertyDescriptor find(PropertyDescriptorCollection properties, string name)
        {
            return string.IsNullOrEmpty(name) ? null : properties.Find(name, false);
        }

        private static bool isDescendant(TreeListNode node, TreeListNode ancestor)
        {
            for (TreeListNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (parent == ancestor)
                    return true;
            }
            return false;
        }
    }
}
