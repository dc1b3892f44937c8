using QUAREVIA.Framework.Core.Utility;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Static helpers that run queries across every page of an INodeManager.
    /// </summary>
    public static class NodeManagerUtilities
    {
        /// <summary>
        /// Gets a list containing all FrameNodes on all pages of the specified node manager
        /// whose key equals the specified factory key
        /// </summary>
        public static IList<FrameNode> GetAllFrameNodesWithFactoryKey(INodeManager nodeManager, string factoryKey)
        {
            // Verify parameters
            QUAREVIAUtils.VerifyArgumentNotNull(nodeManager, "nodeManager");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(factoryKey, "factoryKey");

            // The eventual list of FrameNodes which match the required criteria
            List<FrameNode> matchingFrameNodes = new List<FrameNode>();

            // Walks AllPages rather than Pages. The result is grouped by page, in the order the
            // manager returns pages, then in frame order within each page.
            foreach (PageNode pageNode in nodeManager.AllPages)
            {
                foreach (FrameNode frameNode in nodeManager.GetFramesOnPage(pageNode))
                {
                    // Static Equals tolerates a null frame Key. Such a frame never matches,
                    // because factoryKey was verified to be non-null and non-empty.
                    if (Equals(frameNode.Key, factoryKey))
                        matchingFrameNodes.Add(frameNode);
                }
            }

            // Returns an empty list, never null, when no frame matches.
            return matchingFrameNodes;
        }
    }
}
