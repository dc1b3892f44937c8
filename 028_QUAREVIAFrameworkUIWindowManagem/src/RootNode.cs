/*
 * The root of the node tree: a FormNode that returns a form assigned later through SetForm.
 */
using QUAREVIA.Framework.Core.Utility;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public class RootNode : FormNode
    {
        private Form _form;

        internal RootNode(NodeManager nodeManager)
            : base(nodeManager, "RootNode")
        {
        }

        public override Form Form
        {
            get
            {
                return _form;
            }
        }

        /// <summary>
        /// This is the only assignment to _form, so Form returns null until assembly code calls it.
        /// </summary>
        internal void SetForm(Form form)
        {
            _form = form;
        }
    }
}
