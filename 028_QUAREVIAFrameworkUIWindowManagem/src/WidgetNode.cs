/*
 * A leaf node holding the IWidget it manages, plus a settable string key and a string state. An
 * internal flag marks the widget as waiting for activation. Only the constructor that takes an
 * explicit node id is open to subclasses outside the assembly.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class WidgetNode : LeafNode
    {
        private IWidget _widget;
        private string _key;
        private string _state;
        private bool _waitsForActivation;

        internal WidgetNode(NodeManager nodeManager)
            : base(nodeManager)
        {
        }

        /// <summary>
        /// This constructor is protected internal, so subclasses in other assemblies can also call
        /// it.
        /// </summary>
        protected internal WidgetNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        {
        }

        public IWidget Widget
        {
            get { return _widget; }
            set { _widget = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// This flag is internal, so code outside the assembly can neither read nor set it.
        /// </summary>
        internal bool WaitsForActivation
        {
            get { return _waitsForActivation; }
            set { _waitsForActivation = value; }
        }
    }
}
