/*
 * Keeps an ordered list of child nodes and fulfils the child operations declared by Node with
 * plain list calls. Childs hands out an array copy of the list, so callers that enumerate it
 * cannot change the order or contents of the real list.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// This class actually implements behavior of rest compositionals (like PageNode and FrameNode)
    /// </summary>
    public class CompositeNode : Node
    {
        private List<Node> _childs = new List<Node>();

        internal CompositeNode(NodeManager nodeManager)
            : base(nodeManager)
        { }

        internal CompositeNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        { }
        
        internal override void AddChild(Node node)
        {
            _childs.Add(node);
        }


        internal override void InsertChild(int index, Node node)
        {
            _childs.Insert(index, node);
        }


        internal override void RemoveChild(Node node)
        {
            // Removing a node that is not a child leaves the list unchanged and throws nothing.
            _childs.Remove(node);
        }

        internal override void RemoveAllChilds()
        {
            _childs.Clear();
        }

        /// <summary>
        /// Reorders one child and returns its previous index. newIndex is checked against the count
        /// before removal, so it must already be a valid position in the current list. Example:
        /// children [A, B, C], MoveChild(A, 2) removes A at index 0 giving [B, C], inserts at 2
        /// giving [B, C, A], and returns 0.
        /// </summary>
        internal override int MoveChild(Node node, int newIndex)
        {
            if ((newIndex < 0) || (newIndex >= _childs.Count))
            {
                throw new ArgumentOutOfRangeException("newIndex");
            }
            int oldIndex = _childs.IndexOf(node);

            if (oldIndex == -1)
            {
                throw new InvalidOperationException("Trying to move page that does not exsist.");
            }

            if (oldIndex == newIndex)
            {
                return oldIndex;
            }

            _childs.RemoveAt(oldIndex);
            _childs.Insert(newIndex, node);
            return oldIndex;
        }

        internal override Node[] Childs
        {
            get
            {
                return _childs.ToArray();
            }
        }
    }
}
