/*
 * The frame side of the node tree. Frames are added through a factory key onto a page, optionally
 * with an explicit node id. They can be removed singly or per page, moved to another page, and
 * queried per page or by visibility. Add, remove, activate and deactivate changes are reported
 * through four events.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    #region IFrameManager

    public interface IFrameManager
    {
        FrameNode AddFrame(string factoryKey, PageNode pageNode);
        FrameNode AddFrame(string factoryKey, PageNode pageNode, string nodeId);

        void RemoveFrame(FrameNode frameNode);
        void RemoveAllFrames(PageNode page);

        /// <summary>
        /// This interface has no setter; ActivateFrameNode and DeactivateFrameNode are declared on
        /// INodeManager instead.
        /// </summary>
        FrameNode ActiveFrame
        {
            get;
        }

        FrameNode LastActiveFrame
        {
            get;
        }

        FrameNode[] GetFramesOnPage(PageNode pageNode);
        FrameNode[] GetVisibleFrames { get; }
        Form[] GetVisibleForms { get; }
        Form[] AllForms { get; }
        void MoveFrameOnPage(PageNode pageNode, FrameNode frameNode);

        event FrameAddedEventHandler FrameAdded;
        event FrameRemovedEventHandler FrameRemoved;
        event FrameActivatedEventHandler FrameActivated;
        event FrameDeactivatedEventHandler FrameDeactivated;
    }

    #endregion //IFrameManager
}
