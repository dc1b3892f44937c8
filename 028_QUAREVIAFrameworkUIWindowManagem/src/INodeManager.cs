/*
 * Combines the page, frame, widget and z-order managers over one node tree rooted at RootNode. It
 * adds lookup by node id, queries for a node's page, frame and parent, and frame activation calls.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface INodeManager : IPageManager, IFrameManager, IWidgetManager, IZOrderManager
    {
        RootNode RootNode { get; }

        Node FindNodeByID(string id);
        PageNode FindPage(Node node);
        FrameNode FindFrame(Node node);
        Node GetParent(Node node);

        void ActivateFrameNode(FrameNode frameNode);
        WidgetNode GetLastActiveWidgetNodeOnPageByID(PageNode page, string lastActiveWidgetOnPageID);
        void DeactivateFrameNode(FrameNode frameNode);
    }
}
