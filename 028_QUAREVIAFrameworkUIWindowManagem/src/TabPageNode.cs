/*
 * A PageNode subtype with no added members, built with or without an explicit node id.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class TabPageNode : PageNode
    {
        internal TabPageNode(NodeManager nodeManager)
            : base(nodeManager)
        {
        }

        internal TabPageNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        {
        }
        
    }
}
