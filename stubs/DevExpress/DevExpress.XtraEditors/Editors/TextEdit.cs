// Stands in for the DevExpress library: a single-line text editor over a Windows Forms text box.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A text editor. While it has the focus, its text is edited in a borderless text box
    /// (<see cref="MaskBox"/>) placed in the editor's text area; otherwise the text box is hidden
    /// and the painter of its kind draws the text. The painter always draws the background and
    /// border.
    /// </summary>
    public class TextEdit : BaseEdit
    {
        private readonly TextBoxMaskBox _maskBox;
        private bool _syncing;

        /// <summary>Creates an empty text editor.</summary>
        public TextEdit()
        {
            SetStyle(ControlStyles.Selectable, true);
            _maskBox = new TextBoxMaskBox(this) { Visible = false };
            _maskBox.TextChanged += onMaskBoxTextChanged;
            _maskBox.KeyDown += (sender, e) => OnKeyDown(e);
            _maskBox.KeyUp += (sender, e) => OnKeyUp(e);
            _maskBox.KeyPress += (sender, e) => OnKeyPress(e);
            _maskBox.MouseDown += (sender, e) => OnMouseDown(translate(e));
            _maskBox.MouseUp += (sender, e) => OnMouseUp(translate(e));
            _maskBox.MouseMove += (sender, e) => OnMouseMove(translate(e));
            _maskBox.Click += (sender, e) => OnClick(e);
            _maskBox.DoubleClick += (sender, e) => OnDoubleClick(e);
            _maskBox.GotFocus += (sender, e) => Invalidate();
            _maskBox.LostFocus += (sender, e) => { OnLostFocus(e); layoutMaskBox(); Invalidate(); };
            Controls.Add(_maskBox);
            applyProperties();
        }

        /// <inheritdoc />
        public override string EditorTypeName => EditorNames.TextEdit;

        /// <summary>The editor's settings.</summary>
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        /// <summary>The text box the text is edited in.</summary>
        public TextBoxMaskBox MaskBox => _maskBox;

        /// <summary>The text.</summary>
        public override string Text
        {
            get => _maskBox?.Text ?? string.Empty;
            set => EditValue = value;
        }

        /// <summary>Where the caret or selection starts.</summary>
        public int SelectionStart
        {
            get => _maskBox.SelectionStart;
            set => _maskBox.SelectionStart = value;
        }

        /// <summary>How many characters are selected.</summary>
        public int SelectionLength
        {
            get => _maskBox.SelectionLength;
            set => _maskBox.SelectionLength = value;
        }

        /// <summary>Whether the text box shows.</summary>
        internal bool IsMaskBoxVisible => _maskBox != null && _maskBox.Visible;

        /// <summary>Selects the whole text.</summary>
        public void SelectAll()
        {
            _maskBox.SelectAll();
        }

        /// <inheritdoc />
        public override void DeselectAll()
        {
            _maskBox.SelectionLength = 0;
        }

        /// <summary>Types the key into the text box, replacing the selection.</summary>
        public override void SendKey(Message msg, KeyPressEventArgs e)
        {
            ShowMaskBox();
            if (!IsMaskBoxVisible || _maskBox.ReadOnly || char.IsControl(e.KeyChar))
            {
                base.SendKey(msg, e);
                return;
            }
            OnKeyPress(e);
            if (e.Handled)
                return;
            _maskBox.Focus();
            _maskBox.SelectedText = e.KeyChar.ToString();
        }

        /// <summary>Puts the caret where the mouse was pressed.</summary>
        public override void SendMouse(MouseEventArgs e)
        {
            ShowMaskBox();
            if (IsMaskBoxVisible && _maskBox.Bounds.Contains(e.Location))
            {
                _maskBox.Focus();
                int index = _maskBox.GetCharIndexFromPosition(new Point(e.X - _maskBox.Left, e.Y - _maskBox.Top));
                _maskBox.Select(Math.Max(0, index), 0);
                return;
            }
            base.SendMouse(e);
        }

        /// <summary>Raises the settings' Spin; true when a handler handled it.</summary>
        internal bool RaiseSpin(bool isUp)
        {
            var e = new SpinEventArgs(isUp);
            Properties.RaiseSpin(this, e);
            return e.Handled;
        }

        internal bool IsInputKeyCore(Keys keyData)
        {
            return IsInputKey(keyData);
        }

        /// <inheritdoc />
        protected override void OnEditValueChanged()
        {
            if (_maskBox == null)
            {
                base.OnEditValueChanged();
                return;
            }
            string text = Properties.GetEditText(EditValue);
            if (_maskBox.Text != text)
            {
                _syncing = true;
                try
                {
                    _maskBox.Text = text;
                }
                finally
                {
                    _syncing = false;
                }
            }
            base.OnEditValueChanged();
        }

        /// <inheritdoc />
        protected override void OnPropertiesChanged()
        {
            if (_maskBox != null)
                applyProperties();
            base.OnPropertiesChanged();
        }

        /// <summary>Raises the settings' Spin for the wheel.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta != 0)
                OnWheelSpin(e.Delta > 0);
        }

        /// <summary>Handles a wheel step.</summary>
        internal virtual void OnWheelSpin(bool isUp)
        {
            RaiseSpin(isUp);
        }

        /// <inheritdoc />
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            layoutMaskBox();
        }

        /// <inheritdoc />
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowMaskBox();
        }

        /// <summary>Puts the caret where the mouse was pressed in the text area.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || _maskBox.Visible || !_maskBox.Bounds.Contains(e.Location) || !(ViewInfo is TextEditViewInfo viewInfo) || !viewInfo.AllowMaskBox)
                return;
            Focus();
            int index = _maskBox.GetCharIndexFromPosition(new Point(e.X - _maskBox.Left, e.Y - _maskBox.Top));
            if (index >= 0 && index < _maskBox.TextLength && e.X - _maskBox.Left > _maskBox.GetPositionFromCharIndex(index).X)
                index++;
            _maskBox.Select(Math.Max(0, index), 0);
        }

        /// <summary>Shows the text box for editing and gives it the focus.</summary>
        private void ShowMaskBox()
        {
            if (_maskBox == null)
                return;
            var viewInfo = ViewInfo as TextEditViewInfo;
            if (viewInfo == null || !viewInfo.AllowMaskBox)
                return;
            UpdateViewInfo();
            _maskBox.Bounds = viewInfo.MaskBoxRect;
            _maskBox.Visible = true;
            _maskBox.Focus();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (_maskBox != null)
                _maskBox.Enabled = Enabled;
        }

        /// <summary>Lays the text box out in the text area.</summary>
        private void layoutMaskBox()
        {
            if (_maskBox == null)
                return;
            UpdateViewInfo();
            var viewInfo = ViewInfo as TextEditViewInfo;
            if (viewInfo == null)
                return;
            bool visible = viewInfo.AllowMaskBox && (Focused || _maskBox.Focused);
            _maskBox.Bounds = viewInfo.MaskBoxRect;
            if (_maskBox.Visible != visible)
                _maskBox.Visible = visible;
        }

        private void applyProperties()
        {
            RepositoryItemTextEdit properties = Properties;
            // A MaxLength of zero or less caps the text at 32767 characters in this stub, while
            // DevExpress treats a MaxLength of zero as no limit.
            _maskBox.MaxLength = properties.MaxLength > 0 ? properties.MaxLength : 32767;
            _maskBox.CharacterCasing = properties.CharacterCasing;
            var buttonProperties = properties as RepositoryItemButtonEdit;
            _maskBox.ReadOnly = properties.ReadOnly || buttonProperties != null && buttonProperties.TextEditStyle == TextEditStyles.DisableTextEditor;
            _maskBox.Font = properties.Appearance.GetFont();
            _maskBox.ForeColor = properties.Appearance.GetForeColor();
            Color back = properties.Appearance.GetBackColor();
            _maskBox.BackColor = back.IsEmpty || back.A < 255 ? SystemColors.Window : back;
            _maskBox.TextAlign = toAlignment(properties.Appearance.GetTextOptions().HAlignment);
            if (IsHandleCreated)
                layoutMaskBox();
        }

        private static HorizontalAlignment toAlignment(Utils.HorzAlignment alignment)
        {
            switch (alignment)
            {
                case Utils.HorzAlignment.Center: return HorizontalAlignment.Center;
                case Utils.HorzAlignment.Far: return HorizontalAlignment.Right;
                default: return HorizontalAlignment.Left;
            }
        }

        private MouseEventArgs translate(MouseEventArgs e)
        {
            return new Utils.DXMouseEventArgs(e.Button, e.Clicks, e.X + _maskBox.Left, e.Y + _maskBox.Top, e.Delta);
        }

        private void onMaskBoxTextChanged(object sender, EventArgs e)
        {
            if (_syncing)
                return;
            EditValue = _maskBox.Text;
        }
    }
}
