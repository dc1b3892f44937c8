using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls
{
    /// <summary>
    /// A tooltip item that shows a control of the caller's (e.g. a <see cref="TableToolTipControl"/>).
    /// The control stays the caller's: disposing the item leaves it alive.
    /// </summary>
    public class CustomControlToolTipItem : ToolTipItemBase
    {
        private readonly Control _customControl;

        /// <summary>
        /// Creates the item around <paramref name="customControl"/>.
        /// </summary>
        public CustomControlToolTipItem(Control customControl)
        {
            _customControl = customControl.EnsureArgumentNotNull("customControl");
            AutoSize = true;
            _customControl.Location = Point.Empty;
            Controls.Add(_customControl);
            _customControl.SizeChanged += (sender, e) => Size = GetPreferredSize(Size.Empty);
            Size = GetPreferredSize(Size.Empty);
        }

        /// <summary>Gets the shown control.</summary>
        public Control CustomControl
        {
            get { return _customControl; }
        }

        /// <summary>
        /// Returns the size the control asks for.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return _customControl.AutoSize ? _customControl.GetPreferredSize(proposedSize) : _customControl.Size;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Controls.Contains(_customControl))
            {
                Controls.Remove(_customControl);
            }
            base.Dispose(disposing);
        }
    }
}
