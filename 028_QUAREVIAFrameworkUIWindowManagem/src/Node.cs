/*
 * Base of the node tree: each node keeps the NodeManager that created it and a string ID, and
 * subclasses supply child handling through the abstract members. Leaf and composite subclasses
 * differ only in how they answer these child operations, so tree code can treat every node alike.
 */
using System;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public abstract class Node
    {
        private NodeManager _nodeManager;
        private string _id;

        internal abstract void AddChild(Node node);

        internal abstract void InsertChild(int index, Node node);

        internal abstract void RemoveChild(Node node);

        internal abstract void RemoveAllChilds();
        /// <summary>
        /// Moves child to new position
        /// </summary>
        /// <param name="node">Node which is to move</param>
        /// <param name="newIndex">New position of the node</param>
        /// <returns>Old index of the node</returns>
        internal abstract int MoveChild(Node node, int newIndex);

        internal abstract Node[] Childs
        {
            get;
        }

        /// <summary>
        /// Builds an ID from the runtime type name plus a GUID without hyphens, for example
        /// "FrameNode_" followed by 32 hex digits, so freshly created nodes get distinct IDs even
        /// within one type.
        /// </summary>
        internal Node(NodeManager nodeManager)
        {
            string generatedNodeId = this.GetType().Name+"_"+Guid.NewGuid().ToString("N");
            construct(nodeManager, generatedNodeId);
        }

        internal Node(NodeManager nodeManager, string nodeId)
        {
            construct(nodeManager, nodeId);
        }

        /// <summary>
        /// Both constructors pass through here, so a null manager or a null ID is rejected on
        /// either path; an ID supplied by the caller is not checked for uniqueness.
        /// </summary>
        private void construct(NodeManager nodeManager, string nodeId)
        {
            if (nodeManager == null)
            {
                throw new ArgumentNullException("nodeManager");
            }
            if (nodeId == null)
            {
                throw new ArgumentNullException("nodeId");
            }
            _nodeManager = nodeManager;
            _id = nodeId;
        }

        internal NodeManager NodeManager
        {
            get
            {
                return _nodeManager;
            }
        }

        public virtual string ID
        {
            get
            {
                return _id;
            }
        }
    }
}
