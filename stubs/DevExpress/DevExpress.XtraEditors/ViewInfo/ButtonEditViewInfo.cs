// Stands in for the DevExpress library: the layout of a text editor with buttons.
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a button editor: the buttons at either side and the text area between.</summary>
    public class ButtonEditViewInfo : TextEditViewInfo
    {
        /// <summary>Width of a button that leaves its width default, at least.</summary>
        protected internal const int DefaultButtonWidth = 17;

        private EditHitInfo _pressedInfo;

        /// <summary>Creates the layout of a button editor of the given settings.</summary>
        public ButtonEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemButtonEdit Item => (RepositoryItemButtonEdit)base.Item;

        /// <summary>The buttons at the left side.</summary>
        public EditorButtonObjectCollection LeftButtons { get; } = new EditorButtonObjectCollection();

        /// <summary>The buttons at the right side.</summary>
        public EditorButtonObjectCollection RightButtons { get; } = new EditorButtonObjectCollection();

        /// <summary>The button hit by the pressed mouse button, or null.</summary>
        public EditHitInfo PressedInfo
        {
            get => _pressedInfo;
            set
            {
                _pressedInfo = value;
                updateButtonStates();
            }
        }

        /// <summary>The laid out button under a point, or null.</summary>
        public EditorButtonObjectInfoArgs ButtonInfoByPoint(Point p)
        {
            foreach (EditorButtonObjectCollection side in new[] { LeftButtons, RightButtons })
            {
                foreach (EditorButtonObjectInfoArgs info in side)
                {
                    var spin = info as SpinButtonObjectInfoArgs;
                    if (spin != null)
                    {
                        if (spin.UpButtonInfo.Bounds.Contains(p))
                            return spin.UpButtonInfo;
                        if (spin.DownButtonInfo.Bounds.Contains(p))
                            return spin.DownButtonInfo;
                    }
                    else if (info.Bounds.Contains(p))
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>Whether a hit can press a button: it hits an enabled button of an editable editor.</summary>
        public bool CanPress(EditHitInfo info)
        {
            var button = info?.HitObject as EditorButtonObjectInfoArgs;
            return info != null && info.HitTest == EditHitTest.Button && button != null && button.Button != null && button.Button.Enabled && State != ObjectState.Disabled;
        }

        /// <inheritdoc />
        public override EditHitInfo CalcHitInfo(Point p)
        {
            EditorButtonObjectInfoArgs button = ButtonInfoByPoint(p);
            if (button != null)
                return new EditHitInfo(EditHitTest.Button, p, button);
            return base.CalcHitInfo(p);
        }

        /// <inheritdoc />
        public override void Offset(int x, int y)
        {
            base.Offset(x, y);
            foreach (EditorButtonObjectCollection side in new[] { LeftButtons, RightButtons })
            {
                foreach (EditorButtonObjectInfoArgs info in side)
                {
                    info.Bounds = move(info.Bounds, x, y);
                    var spin = info as SpinButtonObjectInfoArgs;
                    if (spin != null)
                    {
                        spin.UpButtonInfo.Bounds = move(spin.UpButtonInfo.Bounds, x, y);
                        spin.DownButtonInfo.Bounds = move(spin.DownButtonInfo.Bounds, x, y);
                    }
                }
            }
        }

        /// <inheritdoc />
        protected internal override void CalcViewInfo(Graphics g)
        {
            base.CalcViewInfo(g);
            LeftButtons.Clear();
            RightButtons.Clear();
            Rectangle content = ContentRect;
            int left = content.Left;
            int right = content.Right;
            foreach (EditorButton button in Item.Buttons)
            {
                if (!button.Visible)
                    continue;
                int width = ButtonWidth(button, content.Height);
                var info = CreateButtonInfo(button);
                if (button.IsLeft)
                {
                    info.Bounds = new Rectangle(left, content.Top, width, content.Height);
                    left += width;
                    LeftButtons.Add(info);
                }
                else
                {
                    RightButtons.Add(info);
                }
            }
            // Buttons outside the settings take the rightmost room; the right buttons keep their
            // collection order from left to right before them.
            CalcExtraButtons(ref right, content);
            int rightWidth = 0;
            foreach (EditorButtonObjectInfoArgs info in RightButtons)
            {
                if (!(info is SpinButtonObjectInfoArgs))
                    rightWidth += ButtonWidth(info.Button, content.Height);
            }
            int x = right - rightWidth;
            foreach (EditorButtonObjectInfoArgs info in RightButtons)
            {
                if (info is SpinButtonObjectInfoArgs)
                    continue;
                int width = ButtonWidth(info.Button, content.Height);
                info.Bounds = new Rectangle(x, content.Top, width, content.Height);
                x += width;
            }
            right -= rightWidth;
            ContentRect = new Rectangle(left, content.Top, Math.Max(0, right - left), content.Height);
            updateButtonStates();
        }

        /// <summary>Lays out buttons that are not in the settings, taking room from the right; a spin editor's arrows.</summary>
        internal virtual void CalcExtraButtons(ref int right, Rectangle content)
        {
        }

        /// <summary>Creates the paint data of a button.</summary>
        internal EditorButtonObjectInfoArgs CreateButtonInfo(EditorButton button)
        {
            button.Appearance.ParentAppearance = Appearance;
            return new EditorButtonObjectInfoArgs(button)
            {
                Appearance = button.Appearance,
                BackAppearance = Appearance
            };
        }

        /// <summary>The width a button takes.</summary>
        internal static int ButtonWidth(EditorButton button, int height)
        {
            return button.Width > 0 ? button.Width : Math.Max(DefaultButtonWidth, Math.Min(height, 24));
        }

        private void updateButtonStates()
        {
            var pressed = (_pressedInfo?.HitObject as EditorButtonObjectInfoArgs)?.Button;
            foreach (EditorButtonObjectCollection side in new[] { LeftButtons, RightButtons })
            {
                foreach (EditorButtonObjectInfoArgs info in side)
                {
                    setState(info, pressed);
                    var spin = info as SpinButtonObjectInfoArgs;
                    if (spin != null)
                    {
                        setState(spin.UpButtonInfo, pressed);
                        setState(spin.DownButtonInfo, pressed);
                    }
                }
            }
        }

        private void setState(EditorButtonObjectInfoArgs info, EditorButton pressed)
        {
            ObjectState state = ObjectState.Normal;
            if (info.Button != null && !info.Button.Enabled || State == ObjectState.Disabled)
                state = ObjectState.Disabled;
            else if (info.Button != null && info.Button == pressed)
                state = ObjectState.Pressed;
            info.State = state;
        }
    }
}
