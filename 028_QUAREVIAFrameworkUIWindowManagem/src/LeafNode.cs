/*
 * Represents a node that holds no children: every child operation is sealed and does nothing,
 * MoveChild reports -1 and Childs is always an empty array.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class LeafNode : Node
    {
        internal LeafNode(NodeManager nodeManager)
            : base(nodeManager)
        { }

        protected internal LeafNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        { }


        /// <summary>
        /// Sealed so no subclass can give a leaf children; calls are silently ignored rather than
        /// rejected.
        /// </summary>
        internal sealed override void AddChild(Node node)
        {
        }


        internal sealed override void InsertChild(int index, Node node)
        {
        }


        internal sealed override void RemoveChild(Node node)
        {
        }

        internal sealed override void RemoveAllChilds()
        {
        }

        internal sealed override int MoveChild(Node node, int newIndex)
        {
            return -1;
        }

        internal sealed override Node[] Childs
        {
            get
            {
                return new Node[0];
            }
        }
    }
}
