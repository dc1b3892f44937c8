using System;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// Implementation of the event argument for the event which is fired by some internal functions
    /// to create a new instance of IWidget.
    /// </summary>
    public class WidgetAddingEventArgs
    {
        /// <summary>
        /// At most one of these fields is set. The parameterless constructor leaves both null,
        /// which FrameNode treats as a request for default widget creation.
        /// </summary>
        private IWidget _widget;
        private string _widgetState;

        /// <summary>
        /// A constructor which takes an argument to use special method of IWidget creation.
        /// </summary>
        /// <param name="widget">The widget instance</param>
        public WidgetAddingEventArgs(IWidget widget)
        {
            if (widget == null)
            {
                throw new ArgumentNullException("widget");
            }
            _widget = widget;
        }

        /// <summary>
        /// A constructor which takes an argument to use special method of IWidget creation.
        /// </summary>
        /// <param name="state">IWidget state</param>
        public WidgetAddingEventArgs(string state)
        {
            // An empty state is accepted here, but FrameNode treats it like no state and falls
            // back to default creation.
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            _widgetState = state;
        }

        /// <summary>
        /// A constructor which is using to use basic method of IWidget creation in the coresponding internal
        /// function of the framework.
        /// </summary>
        public WidgetAddingEventArgs()
        { }

        /// <summary>
        /// An IWidget instance.
        /// </summary>
        public IWidget Widget
        {
            get
            {
                return _widget;
            }
        }

        /// <summary>
        /// A state of IWidget.
        /// </summary>
        public string WidgetState
        {
            get
            {
                return _widgetState;
            }
        }
    }

}
