/*
 * Adds a stored bounds rectangle to a composite node and makes subclasses supply the Windows Forms
 * Form that displays the node.
 */
using System.Windows.Forms;
using System.Drawing;
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public abstract class FormNode : CompositeNode
    {
        private Rectangle _bounds;

        internal FormNode(NodeManager nodeManager)
            : base(nodeManager)
        { }

        internal FormNode(NodeManager nodeManager, string nodeId)
            : base(nodeManager, nodeId)
        { }

        public abstract Form Form
        {
            get;
        }

        /// <summary>
        /// Bounds is only held here; this class does not copy it to or from the Form.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }
    }
}
