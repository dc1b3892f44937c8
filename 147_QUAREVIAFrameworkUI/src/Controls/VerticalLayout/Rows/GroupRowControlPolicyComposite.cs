/*
 * Lets one group row carry several bar policies as if they were one. Each call is passed to every
 * inner policy in array order. Layout hands the same left and right cursors from one policy to the
 * next, so earlier policies sit nearer the bar edges. The bar height is that of the tallest part.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>Several policies on one group row bar, placed in the given order.</summary>
    public sealed class GroupRowControlPolicyComposite : GroupRowControlPolicyBase
    {
        private readonly GroupRowControlPolicyBase[] _policies;

        /// <summary>Combines <paramref name="policies"/>.</summary>
        public GroupRowControlPolicyComposite(GroupRowControlPolicyBase[] policies)
        {
            // The array is copied shallowly, so later changes to the caller's array leave this set
            // of policies unchanged.
            _policies = (GroupRowControlPolicyBase[])policies.EnsureArgumentNotNull(nameof(policies)).Clone();
        }

        /// <inheritdoc />
        protected internal override void SetGroupGow(GroupRowBase groupRowBase)
        {
            // The base runs first, so a composite already owned by another row throws before any
            // inner policy is touched.
            base.SetGroupGow(groupRowBase);
            foreach (var policy in _policies)
            {
                policy.SetGroupGow(groupRowBase);
            }
        }

        /// <inheritdoc />
        protected internal override void OnRowAdded()
        {
            base.OnRowAdded();
            foreach (var policy in _policies)
            {
                policy.OnRowAdded();
            }
        }

        /// <inheritdoc />
        protected internal override void OnRowRemoved()
        {
            // Removal notifies the inner policies before the base, the reverse of the order used
            // when the row is added.
            foreach (var policy in _policies)
            {
                policy.OnRowRemoved();
            }
            base.OnRowRemoved();
        }

        /// <summary>
        /// The base is skipped; the composite hosts no window of its own, so the base would add
        /// nothing.
        /// </summary>
        internal override void OnAttached(VerticalGridControl grid)
        {
            foreach (var policy in _policies)
            {
                policy.OnAttached(grid);
            }
        }

        internal override void OnDetaching(VerticalGridControl grid)
        {
            foreach (var policy in _policies)
            {
                policy.OnDetaching(grid);
            }
        }

        internal override int GetPreferredHeight()
        {
            int height = 0;
            foreach (var policy in _policies)
            {
                // For example, a 17-high check box and a 20-high image part give 20; an empty
                // array gives 0.
                height = System.Math.Max(height, policy.GetPreferredHeight());
            }
            return height;
        }

        internal override void Layout(Rectangle barBounds, ref int left, ref int right)
        {
            foreach (var policy in _policies)
            {
                // Example: with right at 300, a right-placed part 20 wide leaves right at 276 (300
                // − 20 − 4 spacing) for the next policy.
                policy.Layout(barBounds, ref left, ref right);
            }
        }

        internal override void ArrangeControls(VerticalGridControl grid, bool isRowDisplayed)
        {
            foreach (var policy in _policies)
            {
                policy.ArrangeControls(grid, isRowDisplayed);
            }
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            foreach (var policy in _policies)
            {
                policy.CollectButtons(buttons);
            }
        }
    }
}
