/*
 * Ties a frame node to the form of an IFrame and keeps that form, the NodeManager and the frame's
 * caption in step, alongside two event-argument classes that each carry a non-null frame node.
 * Setting Frame hooks the form's Load, Closed, Activated and Deactivate events, which become the
 * internal Shown event and manager calls that remove, activate or deactivate this frame.
 * SubscribeOnCaptionEvents, called separately, forwards the manager's widget events to a tabbing
 * caption and turns the caption's tab requests back into manager calls. Flags stop activation from
 * re-entering itself.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// FrameActivatedEventArgs is a res of FrameActivated event.
    /// </summary>
    public class FrameActivatedEventArgs : EventArgs
    {
        private FrameNode _activatedFrameNode;

        /// <summary>
        /// Null is rejected here, so handlers can read ActivatedFrameNode without checking it.
        /// </summary>
        public FrameActivatedEventArgs(FrameNode activatedFrameNode)
        {
            if (activatedFrameNode == null)
            {
                throw new ArgumentNullException("activatedFrameNode");
            }
            _activatedFrameNode = activatedFrameNode;
        }

        public FrameNode ActivatedFrameNode
        {
            get { return _activatedFrameNode; }
        }
    }

    public class FrameDeactivatedEventArgs : EventArgs
    {
        private FrameNode _deactivatedFrameNode;

        public FrameDeactivatedEventArgs(FrameNode deactivatedFrameNode)
        {
            if (deactivatedFrameNode == null)
            {
                throw new ArgumentNullException("deactivatedFrameNode");
            }
            _deactivatedFrameNode = deactivatedFrameNode;
        }

        public FrameNode DeactivatedFrameNode
        {
            get { return _deactivatedFrameNode; }
        }
    }

    /// <summary>
    /// FrameNode implements a representation of the panel which cores the Frame.
    /// </summary>
    public class FrameNode : FormNode
    {
        /// <summary>
        /// _iFrame supplies both the Form and the caption; while it is null, Form and Caption
        /// return null.
        /// </summary>
        private IFrame _iFrame;
        private string _key;

        // is used for restoring after application restart
        private int _activeTabIndex;

        // current selected IWidget.
        private WidgetNode _activeWidget;

        /// <summary>
        /// _formActivationProcessing is true only while form_Activated runs, so that Activate, if
        /// reached during that handler, does not activate the form a second time.
        /// </summary>
        private bool _formActivationProcessing = false;
        private bool _formDeactivationProcessing = false;

        // this flag indicate that the function ActivateWidgetNode already was called (is processing).
        // This is typical precaution against recursion call.
        private bool _widgetactivationProcessing = false;

        internal FrameNode(NodeManager nodeManager)
            : base(nodeManager)
        { }

        internal FrameNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        { }


        /// <summary>
        /// Underlying Form
        /// </summary>
        public override Form Form
        {
            get
            {
                if (_iFrame == null)
                {
                    return null;
                }
                return _iFrame.Form;
            }
        }

        /// <summary>
        /// WindowFactory IFrame instance
        /// </summary>
        public IFrame Frame
        {
            get
            {
                return _iFrame;
            }
            // The old form is unhooked before the frame is replaced and the new one hooked
            // afterwards, so the previous form stops reporting to this node; a frame whose Form is
            // null gets no handlers.
            internal set
            {
                if ((_iFrame != null) && (_iFrame.Form != null))
                {
                    unsubscribeFromFormEvents();
                }
                _iFrame = value;

                if ((_iFrame != null)&&(_iFrame.Form != null))
                {
                    subscribeOnFormEvents();
                }
            }
        }

        /// <summary>
        /// ICaption instance bounded with the frame
        /// </summary>
        public ICaption Caption
        {
            get
            {
                if (_iFrame == null)
                {
                    return null;
                }
                return _iFrame.CaptionOfFrame;
            }
        }

        /// <summary>
        /// Calling this twice for the same form would run each handler twice; the Frame setter
        /// always pairs it with the unsubscribe below.
        /// </summary>
        private void subscribeOnFormEvents()
        {
            _iFrame.Form.Load += form_Load;
            _iFrame.Form.Closed += form_Closed;
            _iFrame.Form.Activated += form_Activated;
            _iFrame.Form.Deactivate += form_Deactivate;
        }

        private void unsubscribeFromFormEvents()
        {
            _iFrame.Form.Load -= form_Load;
            _iFrame.Form.Closed -= form_Closed;
            _iFrame.Form.Activated -= form_Activated;
            _iFrame.Form.Deactivate -= form_Deactivate;
        }

        /// <summary>
        /// Call after Frame is set, since Caption comes from _iFrame; a caption that is not
        /// ISupportTabbing only gets the manager subscriptions. The manager events fire for widgets
        /// of every frame, which is why the added and activated handlers check the widget's parent.
        /// UnsubscribeFromCaptionEvents mirrors this and expects the same caption to be in place.
        /// </summary>
        internal void SubscribeOnCaptionEvents()
        {
            NodeManager.WidgetAdded += nodeManager_WidgetAdded;
            NodeManager.WidgetRemoved += nodeManager_WidgetRemoved;
            NodeManager.WidgetActivated += nodeManager_WidgetActivated;

            ISupportTabbing supportTabbing = Caption as ISupportTabbing;
            if (supportTabbing == null)
            {
                return;
            }

            supportTabbing.ActivatingTabRequest += supportTabbing_ActivatingTabRequest;
            supportTabbing.AddingTabRequest += supportTabbing_AddingTabRequest;
            supportTabbing.RemovingTabRequest += supportTabbing_RemovingTabRequest;
        }

        internal void UnsubscribeFromCaptionEvents()
        {
            NodeManager.WidgetAdded -= nodeManager_WidgetAdded;
            NodeManager.WidgetRemoved -= nodeManager_WidgetRemoved;
            NodeManager.WidgetActivated -= nodeManager_WidgetActivated;

            ISupportTabbing supportTabbing = Caption as ISupportTabbing;
            if (supportTabbing == null)
            {
                return;
            }

            supportTabbing.ActivatingTabRequest -= supportTabbing_ActivatingTabRequest;
            supportTabbing.AddingTabRequest -= supportTabbing_AddingTabRequest;
            supportTabbing.RemovingTabRequest -= supportTabbing_RemovingTabRequest;
        }

        // Internal used event
        internal event EventHandler Shown;

        /// <summary>
        /// Relays the form's Load as the internal Shown event, with the original EventArgs.
        /// </summary>
        private void form_Load(object sender, EventArgs e)
        {
            // This event is using to apply Node Layout que to a wait for the event.
            if (Shown != null)
            {
                Shown(this, e);
            }
        }

        /// <summary>
        /// Closing the form removes this frame node from the NodeManager.
        /// </summary>
        private void form_Closed(object sender, EventArgs e)
        {
            this.NodeManager.RemoveFrame(this, false);
        }

        /// <summary>
        /// A widget belongs to this frame when the manager reports this node as its parent.
        /// </summary>
        private bool isWidgetFromThisFrame(WidgetNode widget)
        {
            return (NodeManager.GetParent(widget) == this);
        }

        /// <summary>
        /// Only widgets of this frame with a tabbing caption are handled: the tab is selected and
        /// the widget's control is raised above its siblings so it is the one shown.
        /// </summary>
        private void nodeManager_WidgetActivated(object sender, WidgetActivatedEventArgs e)
        {
            if (!isWidgetFromThisFrame(e.Node))
            {
                return;
            }
            ISupportTabbing supportTabbing = Caption as ISupportTabbing;
            if (supportTabbing == null)
            {
                return;
            }
            supportTabbing.ActivateTab(e.Node.Widget);
            e.Node.Widget.Control.BringToFront();
        }

        private void nodeManager_WidgetRemoved(object sender, WidgetRemovedEventArgs e)
        {
            ISupportTabbing supportTabbing = Caption as ISupportTabbing;
            if (supportTabbing == null)
            {
                return;
            }
            supportTabbing.RemoveTab(e.Node.Widget);
        }

        private void nodeManager_WidgetAdded(object sender, WidgetAddedEventArgs e)
        {
            if (!isWidgetFromThisFrame(e.Node))
            {
                return;
            }
            ISupportTabbing supportTabbing = Caption as ISupportTabbing;
            if (supportTabbing == null)
            {
                return;
            }
            supportTabbing.AddTab(e.Node.Widget, "Text");
        }

        /// <summary>
        /// A tab close request from the caption becomes a removal through the manager, which first
        /// finds this frame's widget node for the given widget.
        /// </summary>
        private void supportTabbing_RemovingTabRequest(IWidget widget)
        {
            NodeManager.RemoveWidget(NodeManager.GetWidgetNode(this, widget));
        }

        /// <summary>
        /// Picks one of three AddWidget overloads: an existing widget, a saved state string, or
        /// neither for a default widget. Supplying both a widget and a non-empty state throws. An
        /// empty state is treated like a null one, so a null widget with an empty state falls to
        /// the last branch.
        /// </summary>
        private void supportTabbing_AddingTabRequest(object sender, WidgetAddingEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if ((e.Widget != null) && (e.WidgetState != null) && (e.WidgetState != String.Empty))
            {
                throw new ArgumentException("Either IWidget or its state mast be null to choose a right creation method");
            }

            if (e.Widget != null)
            {
                NodeManager.AddWidget(e.Widget, this);
            }
            else if ((e.WidgetState != null) && (e.WidgetState != String.Empty))
            {
                NodeManager.AddWidget(this, e.WidgetState);
            }
            else
            {
                NodeManager.AddWidget(this);
            }

        }

        /// <summary>
        /// Selecting a tab in the caption becomes widget activation in the manager, called through
        /// its IWidgetManager interface.
        /// </summary>
        private void supportTabbing_ActivatingTabRequest(IWidget widget)
        {
            IWidgetManager manager = NodeManager;
            manager.ActivateWidgetNode(manager.GetWidgetNode(this, widget));
        }
        /// <summary>
        /// A string key which works like a tag and is used to simplify an access to any Widget frame instance.
        /// NodeManager allows only to returns a specific frame instance with a given frame id which is
        /// represented with a random string. It is senseless to use the id as a key for some logic. 
        /// However NodeManager does nothing with frame keys, ignoring its existence. So usage or meaning
        /// of the string is up to you.
        /// </summary>
        public string Key
        {
            get { return _key; }
            // A null assignment is ignored and keeps the previous key; an empty string is
            // accepted.
            set
            {
                if (value != null)
                {
                    _key = value;
                }
            }
        }

        /// <summary>
        /// Holds any int without range checks; this class neither reads nor changes it beyond the
        /// property itself.
        /// </summary>
        public int ActiveTabIndex
        {
            get { return _activeTabIndex; }
            set { _activeTabIndex = value; }
        }

        /// <summary>
        /// The flag is cleared in finally, so an exception from ActivateFrameNode cannot leave
        /// Activate permanently skipping the form.
        /// </summary>
        private void form_Activated(object sender, EventArgs e)
        {
            _formActivationProcessing = true;
            try
            {
                NodeManager.ActivateFrameNode(this);
            }
            finally
            {
                _formActivationProcessing = false;
            }
        }

        /// <summary>
        /// Mirrors form_Activated for deactivation and also clears its flag in finally.
        /// </summary>
        private void form_Deactivate(object sender, EventArgs e)
        {
            _formDeactivationProcessing = true;
            try
            {
                NodeManager.DeactivateFrameNode(this);
            }
            finally
            {
                _formDeactivationProcessing = false;
            }
        }

        /// <summary>
        /// Activates the frame
        /// </summary>
        /// <returns>always returns false</returns>
        public bool Activate()
        {
            bool activated = false;

            // Skipped while form_Activated is running, because the form is already being
            // activated. Outside that case Frame must be set, since the form is reached through
            // _iFrame.
            if (!_formActivationProcessing)
            {
                _iFrame.Form.Activate();
            }

            return activated;
        }

        /// <summary>
        /// Deactivates the frame
        /// </summary>
        /// <returns>always returns false</returns>
        public bool Deactivate()
        {
            bool deactivated = false;

            return deactivated;
        }

        /// <summary>
        /// Returns activated widget node
        /// </summary>
        public WidgetNode ActiveWidget
        {
            get
            {
                return _activeWidget;
            }
            // Deactivates the current widget through the manager before storing the new one, then
            // activates the new one unless it is null, so assigning null only deactivates. The
            // flag makes nested assignments made while those manager calls run do nothing, so a
            // manager that sets ActiveWidget back on this frame cannot start a loop and the outer
            // value is kept.
            internal set
            {
                if (!_widgetactivationProcessing)
                {
                    _widgetactivationProcessing = true;
                    NodeManager.DeactivateWidgetNode(ActiveWidget);
                    _activeWidget = value;
                    if (value != null)
                    {
                        NodeManager.ActivateWidgetNode(ActiveWidget);
                    }
                    _widgetactivationProcessing = false;
                }
            }
        }
    }
}
