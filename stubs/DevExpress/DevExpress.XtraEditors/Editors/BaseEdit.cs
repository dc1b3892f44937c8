// Stands in for the DevExpress library: the base of the editors, a control that holds and shows a value.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// An editor control: it holds <see cref="EditValue"/> and shows it as its settings
    /// (<see cref="Properties"/>) say. Its settings, view info and painter come from the editor
    /// kind registered under <see cref="EditorTypeName"/>.
    /// </summary>
    public class BaseEdit : BaseControl
    {
        private readonly RepositoryItem _properties;
        private object _editValue;

        /// <summary>Creates the editor with the settings of its kind.</summary>
        public BaseEdit()
        {
            _properties = CreateRepositoryItem();
            _properties.OwnerEdit = this;
            _properties.Changed += onPropertiesChanged;
        }

        /// <summary>Raised when the value changes.</summary>
        public event EventHandler EditValueChanged;

        /// <summary>The name of the editor kind.</summary>
        public virtual string EditorTypeName => string.Empty;

        /// <summary>The editor's settings.</summary>
        public RepositoryItem Properties => _properties;

        /// <summary>The value.</summary>
        public virtual object EditValue
        {
            get => _editValue;
            set
            {
                if (Equals(_editValue, value))
                    return;
                _editValue = value;
                OnEditValueChanged();
            }
        }

        /// <summary>The text shown for the value.</summary>
        public override string Text
        {
            get => _properties == null ? base.Text : _properties.GetDisplayText(EditValue);
            set => EditValue = value;
        }

        /// <summary>The border.</summary>
        public BorderStyles BorderStyle
        {
            get => _properties.BorderStyle;
            set => _properties.BorderStyle = value;
        }

        /// <summary>The background colour; it is the settings' appearance's.</summary>
        public override Color BackColor
        {
            get
            {
                Color color = _properties?.Appearance.GetBackColor() ?? Color.Empty;
                return color.IsEmpty ? SystemColors.Window : color;
            }
            set
            {
                if (_properties != null)
                    _properties.Appearance.BackColor = value;
            }
        }

        /// <summary>The text colour; it is the settings' appearance's.</summary>
        public override Color ForeColor
        {
            get => _properties?.Appearance.GetForeColor() ?? base.ForeColor;
            set
            {
                if (_properties != null)
                    _properties.Appearance.ForeColor = value;
            }
        }

        /// <summary>The font; it is the settings' appearance's.</summary>
        public override Font Font
        {
            get => _properties?.Appearance.GetFont() ?? base.Font;
            set
            {
                if (_properties != null)
                    _properties.Appearance.Font = value;
                base.Font = value;
            }
        }

        /// <summary>The editor's layout.</summary>
        protected internal new BaseEditViewInfo ViewInfo => (BaseEditViewInfo)base.ViewInfo;

        /// <summary>The editor's layout.</summary>
        public BaseEditViewInfo GetViewInfo()
        {
            return ViewInfo;
        }

        /// <summary>The least height that shows the editor's content.</summary>
        public int CalcMinHeight()
        {
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(g))
            {
                UpdateViewInfo(g);
                return ViewInfo.CalcMinHeight(cache);
            }
        }

        /// <summary>Clears the text selection.</summary>
        public virtual void DeselectAll()
        {
        }

        /// <summary>Handles a key typed elsewhere, such as the key that opened the editor in a grid.</summary>
        public virtual void SendKey(Message msg, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        /// <summary>Handles a mouse press made elsewhere, in this editor's coordinates.</summary>
        public virtual void SendMouse(MouseEventArgs e)
        {
            OnMouseDown(e);
            OnMouseUp(e);
        }

        /// <summary>Whether the editor takes the height its content needs when the settings ask for it.</summary>
        internal virtual bool AllowAutoHeight => true;

        /// <summary>Keeps the height at <see cref="CalcMinHeight"/> while the settings' AutoHeight is set.</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (_properties != null && _properties.AutoHeight && AllowAutoHeight)
                height = CalcMinHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>Creates the settings of the editor's kind.</summary>
        protected virtual RepositoryItem CreateRepositoryItem()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            if (info != null && info.PropertiesType != null)
                return (RepositoryItem)Activator.CreateInstance(info.PropertiesType);
            return new RepositoryItem();
        }

        /// <inheritdoc />
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return _properties.CreateViewInfo();
        }

        /// <inheritdoc />
        protected override BaseControlPainter CreatePainter()
        {
            return _properties.CreatePainter();
        }

        /// <inheritdoc />
        protected internal override void UpdateViewInfo(Graphics g)
        {
            ViewInfo.EditValue = EditValue;
            base.UpdateViewInfo(g);
        }

        /// <summary>Shows the new value and raises <see cref="EditValueChanged"/>.</summary>
        protected virtual void OnEditValueChanged()
        {
            Invalidate();
            OnTextChanged(EventArgs.Empty);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            _properties.RaiseEditValueChanged(this, EventArgs.Empty);
        }

        /// <summary>Lays out again after a settings change.</summary>
        protected virtual void OnPropertiesChanged()
        {
            if (_properties.ContextMenu != null)
                ContextMenu = _properties.ContextMenu;
            if (_properties.AutoHeight && AllowAutoHeight && Height != CalcMinHeight())
                Height = CalcMinHeight();
            PerformLayout();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            _properties.RaiseKeyDown(this, e);
        }

        /// <inheritdoc />
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            _properties.RaiseKeyUp(this, e);
        }

        /// <inheritdoc />
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            _properties.RaiseKeyPress(this, e);
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _properties.RaiseMouseDown(this, e);
        }

        /// <inheritdoc />
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _properties.RaiseMouseLeave(this, e);
        }

        /// <inheritdoc />
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            _properties.RaiseClick(this, e);
        }

        /// <inheritdoc />
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            _properties.RaiseDoubleClick(this, e);
        }

        /// <inheritdoc />
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            _properties.RaiseValidating(this, e);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _properties.Changed -= onPropertiesChanged;
            base.Dispose(disposing);
        }

        private void onPropertiesChanged(object sender, EventArgs e)
        {
            OnPropertiesChanged();
        }
    }
}
