using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Puts a small painted image button at the right end of a group row bar (e.g. a plus button
    /// that adds an item, or a cross that removes the group).
    /// </summary>
    public class GroupRowGridButtonPolicy : GroupRowControlPolicyBase
    {
        private const int SPACING = 4;

        private readonly Image _image;
        private GridButton _button;
        private string _pendingTooltip;

        /// <summary>Creates the policy with a button showing <paramref name="image"/>.</summary>
        public GroupRowGridButtonPolicy(Image image)
        {
            _image = image;
        }

        /// <summary>Raised when the button is clicked.</summary>
        public event EventHandler ButtonClick;

        /// <summary>Tooltip of the button.</summary>
        public string ButtonTooltip
        {
            get { return _button?.Tooltip; }
            set
            {
                if (_button != null)
                {
                    _button.Tooltip = value;
                }
                else
                {
                    _pendingTooltip = value;
                }
            }
        }

        /// <inheritdoc />
        protected internal override void SetGroupGow(GroupRowBase groupRowBase)
        {
            base.SetGroupGow(groupRowBase);
            if (_button == null)
            {
                _button = new GridButton(groupRowBase, _image) { Tooltip = _pendingTooltip };
                _button.Click += onButtonClick;
            }
        }

        internal override int GetPreferredHeight()
        {
            return _image != null ? _image.Height + SPACING : 0;
        }

        internal override void Layout(Rectangle barBounds, ref int left, ref int right)
        {
            if (_button == null)
            {
                return;
            }
            int size = Math.Max(Math.Max(0, barBounds.Height - 6), _image != null ? _image.Width + 2 : 0);
            size = Math.Min(size, Math.Max(0, barBounds.Height - 2));
            right -= size;
            _button.ContentBounds = new Rectangle(right, barBounds.Top + (barBounds.Height - size) / 2, size, size);
            right -= SPACING;
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            if (_button != null)
            {
                buttons.Add(_button);
            }
        }

        private void onButtonClick(object sender, EventArgs e)
        {
            ButtonClick.InvokeEventHandler(this, EventArgs.Empty);
        }
    }
}
