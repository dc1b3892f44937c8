using System;
using DevExpress.XtraTreeList.Nodes;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// Asks for the height of a node's preview area, which has no text: callers use it as a gap or
    /// a divider under the node. A height of 0 shows no preview.
    /// </summary>
    public class TreeListTableEmptyPreviewEventArgs : EventArgs
    {
        /// <summary>Creates the request for <paramref name="node"/> with the default height.</summary>
        public TreeListTableEmptyPreviewEventArgs(TreeListNode node, int height)
        {
            Node = node;
            Height = height;
        }

        /// <summary>The node whose preview is measured.</summary>
        public TreeListNode Node { get; }

        /// <summary>The preview height in pixels.</summary>
        public int Height { get; set; }
    }
}
