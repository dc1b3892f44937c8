/*
 * The page side of the node tree. Pages are added with an optional node id, removed, renamed and
 * moved by index. There is a settable active page, a read-only OutOfPage node, and two page lists.
 * Events report each change, and activation can be suspended and resumed.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    #region IPageManager

    public interface IPageManager
    {
        int SequenceMaxPageID
        {
            get;
            set;
        }

        PageNode AddPage();
        PageNode AddPage(string nodeId);

        void RemovePage(PageNode pageNode);
        void RemoveAllPages();

        void RenamePage(PageNode pageNode, string name);
        void MovePage(PageNode pageNode, int newIndex);

        PageNode ActivePage
        {
            get;
            set;
        }

        /// <summary>
        /// OutOfPage is separate from the active page; NodeManagerUtilities walks AllPages when it
        /// needs every frame.
        /// </summary>
        PageNode OutOfPage
        {
            get; 
        }

        PageNode[] Pages { get; }
        PageNode[] AllPages { get; }

        event PageAddedEventHandler PageAdded;
        event PageRemovedEventHandler PageRemoved;
        event PageMovedEventHandler PageMoved;
        event ActivePageActivationEventHandler ActivePageActivation;
        event PageActivatedEventHandler PageActivated;
        event PageDeactivatedEventHandler PageDeactivated;
        event PageNameChangedEventHandler PageNameChanged;
        event FrameMovedToPageEventHandler FrameMovedToPage;

        /// <summary>
        /// Declared as a pair; this interface does not say whether the calls nest.
        /// </summary>
        void SuspendPageActivation();
        void ResumePageActivation();
    }

    #endregion //IPageManager
}
