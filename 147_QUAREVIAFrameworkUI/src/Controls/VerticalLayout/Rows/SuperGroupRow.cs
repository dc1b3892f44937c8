using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// A top-level group row (a section of the grid). Besides what a group row has, its bar shows a
    /// help button ("?") that raises <see cref="ContextHelpRequested"/>.
    /// </summary>
    public class SuperGroupRow : GroupRowBase
    {
        private static readonly Color DefaultSuperGroupBackColor = Color.FromArgb(170, 170, 170);
        private const string HELP_BUTTON_TEXT = "?";

        private readonly GridButton _helpButton;

        /// <summary>Creates a section row.</summary>
        public SuperGroupRow(string caption)
            : this(caption, null)
        {
        }

        /// <summary>Creates a section row whose bar carries the controls of <paramref name="policy"/>.</summary>
        public SuperGroupRow(string caption, GroupRowControlPolicyBase policy)
            : base(caption, policy)
        {
            _helpButton = new GridButton(this, null) { Text = HELP_BUTTON_TEXT, Tooltip = "Help" };
            _helpButton.Click += onHelpButtonClick;
        }

        /// <summary>Raised when the user asks for help on this section.</summary>
        public event EventHandler ContextHelpRequested;

        internal override Color DefaultBackColor
        {
            get { return DefaultSuperGroupBackColor; }
        }

        /// <inheritdoc />
        public override void AcceptVisitor(RowIterationVisitor visitor)
        {
            visitor.VerifyArgumentNotNull(nameof(visitor));
            visitor.VisitSuperGroupRow(this);
        }

        internal override void LayoutBarButtons(Rectangle bounds, ref int right)
        {
            int size = Math.Max(0, bounds.Height - 6);
            right -= size;
            _helpButton.ContentBounds = new Rectangle(right, bounds.Top + (bounds.Height - size) / 2, size, size);
            right -= 4;
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            base.CollectButtons(buttons);
            buttons.Add(_helpButton);
        }

        private void onHelpButtonClick(object sender, EventArgs e)
        {
            ContextHelpRequested.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
