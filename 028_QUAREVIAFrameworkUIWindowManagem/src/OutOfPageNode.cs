/*
 * A PageNode with the fixed node id "OutOfPageNode", constructible only within this assembly.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class OutOfPageNode : PageNode
    {
        internal OutOfPageNode(NodeManager nodeManager)
            : base(nodeManager, "OutOfPageNode")
        { }
    }
}
