using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Puts something on the bar of a group row: a check box, a button, a painted image button.
    /// A group row takes one policy (use <see cref="GroupRowControlPolicyComposite"/> for several)
    /// and hands itself to it through <see cref="SetGroupGow"/>; the policy hears when the row
    /// joins and leaves a grid through <see cref="OnRowAdded"/> and <see cref="OnRowRemoved"/>.
    /// </summary>
    public abstract class GroupRowControlPolicyBase
    {
        private const int SPACING = 4;

        private Rectangle _controlContentBounds;

        /// <summary>The group row the policy belongs to.</summary>
        protected GroupRowBase GroupRow { get; private set; }

        /// <summary>The window the policy puts on the bar, if any.</summary>
        internal virtual Control HostedControl
        {
            get { return null; }
        }

        /// <summary>Whether the policy's part goes before the caption (else at the right end of the bar).</summary>
        internal virtual bool IsPlacedBeforeCaption
        {
            get { return false; }
        }

        /// <summary>Called by the group row when the policy is given to it.</summary>
        protected internal virtual void SetGroupGow(GroupRowBase groupRowBase)
        {
            if (GroupRow != null && !ReferenceEquals(GroupRow, groupRowBase))
            {
                throw new InvalidOperationException("The policy already belongs to another group row.");
            }
            GroupRow = groupRowBase;
        }

        /// <summary>Called when the group row joins a grid.</summary>
        protected internal virtual void OnRowAdded()
        {
        }

        /// <summary>Called when the group row leaves its grid.</summary>
        protected internal virtual void OnRowRemoved()
        {
        }

        internal virtual void OnAttached(VerticalGridControl grid)
        {
            var control = HostedControl;
            if (control != null && !grid.Controls.Contains(control))
            {
                control.Visible = false;
                grid.Controls.Add(control);
            }
        }

        internal virtual void OnDetaching(VerticalGridControl grid)
        {
            var control = HostedControl;
            if (control != null)
            {
                grid.Controls.Remove(control);
            }
        }

        /// <summary>Height the policy's part needs on the bar.</summary>
        internal virtual int GetPreferredHeight()
        {
            var control = HostedControl;
            return control == null ? 0 : getControlSize(control).Height;
        }

        /// <summary>Places the policy's part on the bar (content coordinates), taking room from left or right.</summary>
        internal virtual void Layout(Rectangle barBounds, ref int left, ref int right)
        {
            var control = HostedControl;
            if (control == null)
            {
                return;
            }
            var size = getControlSize(control);
            int height = Math.Min(size.Height, Math.Max(0, barBounds.Height - 2));
            int top = barBounds.Top + (barBounds.Height - height) / 2;
            if (IsPlacedBeforeCaption)
            {
                _controlContentBounds = new Rectangle(left, top, size.Width, height);
                left += size.Width + SPACING;
            }
            else
            {
                right -= size.Width;
                _controlContentBounds = new Rectangle(right, top, size.Width, height);
                right -= SPACING;
            }
        }

        /// <summary>Moves the hosted window to its place, or hides it when the row is not shown.</summary>
        internal virtual void ArrangeControls(VerticalGridControl grid, bool isRowDisplayed)
        {
            var control = HostedControl;
            if (control == null)
            {
                return;
            }
            if (isRowDisplayed)
            {
                control.Bounds = grid.ContentToClient(_controlContentBounds);
                control.BackColor = GroupRow.BackColor.IsEmpty ? GroupRow.DefaultBackColor : GroupRow.BackColor;
                control.TabIndex = grid.NextTabIndex();
            }
            control.Visible = isRowDisplayed;
        }

        /// <summary>Adds the painted buttons of the policy to <paramref name="buttons"/>.</summary>
        internal virtual void CollectButtons(List<GridButton> buttons)
        {
        }

        private static Size getControlSize(Control control)
        {
            var size = control.GetPreferredSize(Size.Empty);
            if (size.Width <= 0 || size.Height <= 0)
            {
                size = control.Size;
            }
            return size;
        }
    }
}
