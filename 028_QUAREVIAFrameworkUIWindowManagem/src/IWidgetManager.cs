/*
 * The widget side of the node tree. Widgets are added to a frame node, removed singly or per
 * frame, listed, looked up by their IWidget, and activated or deactivated. Events report addition,
 * removal, activation, initialisation and creation errors.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    #region IWidgetManager

    public interface IWidgetManager
    {
        /// <summary>
        /// The overloads take only the frame, an existing IWidget, an XML string, or XML plus an
        /// explicit node id.
        /// </summary>
        WidgetNode AddWidget(FrameNode frameNode);
        WidgetNode AddWidget(IWidget widget, FrameNode frameNode);
        WidgetNode AddWidget(FrameNode frameNode, string xml);
        WidgetNode AddWidget(FrameNode frameNode, string xml, string nodeId);

        void RemoveWidget(WidgetNode widgetNode);
        void RemoveAllWidgets(FrameNode frameNode);

        /// <summary>
        /// This is a per-frame method rather than a single property, so each frame gives its own
        /// answer.
        /// </summary>
        WidgetNode ActiveWidget(FrameNode frameNode);
        WidgetNode GetWidgetNode(FrameNode frameNode, IWidget widget);
        WidgetNode[] GetWidgets(FrameNode frameNode);

        void ActivateWidgetNode(WidgetNode widgetNode);
        void DeactivateWidgetNode(WidgetNode widgetNode);

        event WidgetAddedEventHandler WidgetAdded;
        event WidgetRemovedEventHandler WidgetRemoved;
        event WidgetActivatedEventHandler WidgetActivated;
        event WidgetDeactivatedEventHandler WidgetDeactivated;
        event WidgetInitEventHandler WidgetInit;
        event WidgetCreationErrorEventHandler WidgetCreationError;
    }

    #endregion //IWidgetManager
}
