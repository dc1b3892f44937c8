/*
 * An internal composite node built from a NodeManager that adds no behaviour of its own.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    internal class PageCollectionNode : CompositeNode
    {
        internal PageCollectionNode(NodeManager nodeManager)
            : base(nodeManager)
        {
        }
    }
}
