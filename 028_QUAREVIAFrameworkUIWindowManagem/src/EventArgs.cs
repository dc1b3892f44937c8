using System;
using System.ComponentModel;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    ///  This is a base class for event arguments of events which are fired by NodeManager class.
    /// </summary>
    /// <typeparam name="T">A type of Node which acts as a senser of events.</typeparam>
    public class NodeEventArgs<T> : EventArgs
        where T : Node
    {
        public readonly T Node;
        /// <summary>
        /// A null node throws. The exception message carries the name of T.
        /// </summary>
        public NodeEventArgs(T node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("Node ",typeof(T).ToString());
            }
            Node = node;
        }
    }

    /// <summary>
    /// This is the base for arguments that describe a change to a single frame node.
    /// </summary>
    public class FrameEventArgs : NodeEventArgs<FrameNode>
    {
        public FrameEventArgs(FrameNode node)
            : base(node)
        {

        }
    }
    /// <summary>
    /// Arguments of FrameAdded event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be created 
    /// at the event.
    /// </summary>
    public class FrameAddedEventArgs : FrameEventArgs
    {
        public FrameAddedEventArgs(FrameNode frameNode)
            :base(frameNode)
        {}
    }
    /// <summary>
    /// Arguments of FrameRemoved event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be destroyed
    /// at the event.
    /// </summary>
    public class FrameRemovedEventArgs : FrameEventArgs
    {
        public FrameRemovedEventArgs(FrameNode frameNode)
            :base(frameNode)
        {}
    }
    /// <summary>
    /// Pairs a frame with one of its widgets. Both must be non-null.
    /// </summary>
    public class WidgetInitEventArgs : FrameEventArgs
    {
        public readonly WidgetNode Widget;

        public WidgetInitEventArgs(FrameNode frameNode, WidgetNode widgetNode)
            : base(frameNode)
        {
            if (widgetNode == null)
            {
                throw new ArgumentNullException("widgetNode");
            }
            this.Widget = widgetNode;
        }
    }

    public class WidgetCreationErrorEventArgs : FrameEventArgs
    {
        /// <summary>
        /// Unlike the frame node, the exception is stored without a null check.
        /// </summary>
        public readonly Exception Ex;

        public WidgetCreationErrorEventArgs(FrameNode frameNode, Exception ex)
            : base(frameNode)
        {
            Ex = ex;
        }
    }


    public class WidgetEventArgs : NodeEventArgs<WidgetNode>
    {
        public WidgetEventArgs(WidgetNode node)
            : base(node)
        {

        }

    }

    /// <summary>
    /// Arguments of WidgetAdded event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be created 
    /// at the event. and the visible container which is related to the node's parent will add the new visible 
    /// container as a child.
    /// </summary>
    public class WidgetAddedEventArgs : WidgetEventArgs
    {
        public WidgetAddedEventArgs(WidgetNode widgetNode)
            :base(widgetNode)
        {}
    }

    /// <summary>
    /// Arguments of WidgetRemoved event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be destroyed
    /// at the event.
    /// </summary>
    public class WidgetRemovedEventArgs : WidgetEventArgs
    {
        public WidgetRemovedEventArgs(WidgetNode widgetNode)
            :base(widgetNode)
        {}
    }

    /// <summary>
    /// Arguments of WidgetActivated event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be despalyed
    /// maximized. It is much better at this event eventArgs.
    /// </summary>
    public class WidgetActivatedEventArgs : WidgetEventArgs
    {
        public WidgetActivatedEventArgs(WidgetNode widgetNode)
            : base(widgetNode)
        { }
    }

    /// <summary>
    /// Arguments of WidgetDeactivated event of NodeManager
    /// It is expected that the corresponding visible container (like DockingToolStrip) will be hidden
    /// It is much better at this event eventArgs.
    /// </summary>
    public class WidgetDeactivatedEventArgs : WidgetEventArgs
    {
        public WidgetDeactivatedEventArgs(WidgetNode widgetNode)
            : base(widgetNode)
        { }
    }

    /// <summary>
    /// This is the base for arguments that describe a change to a single page node.
    /// </summary>
    public class PageEventArgs : NodeEventArgs<PageNode>
    {
        public PageEventArgs(PageNode node)
            : base(node)
        {

        }

    }

    public class PageAddedEventArgs : PageEventArgs
    {
        public PageAddedEventArgs(PageNode pageNode)
            :base(pageNode)
        {}
    }

    public class PageRemovedEventArgs : PageEventArgs
    {
        public PageRemovedEventArgs(PageNode pageNode)
            :base(pageNode)
        {}
    }

    /// <summary>
    /// checkSource and checkDestination let each subclass decide which side, if any, may be null.
    /// </summary>
    public class TwoPageInteractionEventsArgs : EventArgs
    {
        public readonly PageNode SourcePageNode;
        public readonly PageNode DestinationPageNode;
        public TwoPageInteractionEventsArgs(PageNode sourcePageNode, bool checkSource, PageNode destinationPageNode, bool checkDestination)
        {
            if (checkSource && sourcePageNode == null)
            {
                throw new ArgumentNullException("sourcePageNode", "PageNode which is used to start interaction with two Pages must be not null");
            }
            SourcePageNode = sourcePageNode;

            if (checkDestination && destinationPageNode == null)
            {
                throw new ArgumentNullException("destinationPageNode", "PageNode which is used to start interaction with two Pages must be not null");
            }
            DestinationPageNode = destinationPageNode;
        }
    }

    public class ActivePageActivationEventArgs : TwoPageInteractionEventsArgs
    {
        public PageNode PageNodeToActivate
        {
            get { return this.DestinationPageNode; }
        }

        public PageNode PageNodeToDeactivate
        {
            get { return this.SourcePageNode; }
        }
        /// <summary>
        /// The new page comes first in this constructor but becomes the destination. Neither side
        /// is checked, so either may be null, for example when no page was active before.
        /// </summary>
        public ActivePageActivationEventArgs(PageNode newActivePageNode, PageNode oldActivePageNode)
            : base(oldActivePageNode, false, newActivePageNode, false)
        { }
    }

    /// <summary>
    /// Arguments of PageMoved event of NodeManager
    /// It is expected that the corresponding visible container (like DockingForm) will be moved to a new position
    /// </summary>
    public class PageMovedEventArgs : PageEventArgs
    {
        public readonly int OldIndex;
        public readonly int NewIndex;
        public PageMovedEventArgs(PageNode node, int oldIndex, int newIndex)
            : base(node)
        {
            // Only negative indexes are rejected. The upper bound is left to the caller.
            if (oldIndex < 0)
            {
                throw new ArgumentOutOfRangeException("oldIndex");
            }
            if (newIndex < 0)
            {
                throw new ArgumentOutOfRangeException("newIndex");
            }
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }
    }

    /// <summary>
    /// Arguments of FrameMovedToPage event of NodeManager
    /// It is expected that the corresponding visible container (like DockingForm) will be moved to a new position
    /// It is expected that visible container which is related to the node's parent will add the new visible 
    /// child container.
    /// </summary>
    public class FrameMovedToPageEventArgs : TwoPageInteractionEventsArgs
    {
        public readonly FrameNode FrameNodeToMove;

        public PageNode NewPageNode
        {
            get { return this.DestinationPageNode; }
        }

        public PageNode OldPageNode
        {
            get { return this.SourcePageNode; }
        }

        /// <summary>
        /// Both pages and the frame are required. The new owner is the destination and the old
        /// owner is the source.
        /// </summary>
        public FrameMovedToPageEventArgs(PageNode newFrameNodeOwner, PageNode oldFrameNodeOwner, FrameNode frameNodeToMove)
            : base(oldFrameNodeOwner, true, newFrameNodeOwner, true)
        {
            if (frameNodeToMove == null)
            {
                throw new ArgumentNullException("frameNodeToMove");
            }
            FrameNodeToMove = frameNodeToMove;
        }
    }

    /// <summary>
    /// Arguments of PageActivated event of NodeManager
    /// It is expected that the corresponding visible container (like PageTabStrip) will be redrawn and parent 
    /// container activate the page.
    /// </summary>
    public class PageActivatedEventArgs : PageEventArgs
    {
        public PageActivatedEventArgs(PageNode pageNode)
            : base(pageNode)
        { }
    }

    /// <summary>
    /// Arguments of PageDeactivated event of NodeManager
    /// It is expected that the corresponding visible container (like PageTabStrip) will be redrawn and parent 
    /// container deactivate the page.
    /// </summary>
    public class PageDeactivatedEventArgs : PageEventArgs
    {
        public PageDeactivatedEventArgs(PageNode pageNode)
            : base(pageNode)
        { }
    }
    /// <summary>
    /// Only the node is carried and the previous name is not, so handlers read the current name
    /// from the node.
    /// </summary>
    public class PageNameChangedEventArgs : PageEventArgs
    {
        public PageNameChangedEventArgs(PageNode node)
            : base(node)
        { }
    }

    /// <summary>
    /// Class of event impementing meta creating needs
    /// </summary>
    public class WidgetCreatingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// XML which is used during creation IWidget instance 
        /// </summary>
        public readonly string Xml;

        /// <summary>
        /// This constructor should be called when XML parameter is not used
        /// </summary>
        public WidgetCreatingEventArgs()
        { }

        /// <summary>
        /// This constructor should be called when XML parameter will be used
        /// </summary>
        /// <param name="xml">New instance of <see cref="T:IWidget" /> will be created using this xml</param>
        public WidgetCreatingEventArgs(string xml)
        {
            // xml is stored as given, including null. A null Xml therefore does not show which
            // CreateWidget overload raised the event.
            this.Xml = xml;
        }

    }

    /// <summary>
    /// Class impementing frame creating needs
    /// </summary>
    public class FrameCreatingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// This constructor should be called when new instance of IFrame will be created
        /// </summary>
        public FrameCreatingEventArgs()
        { }
    }
}
