// Stands in for the DevExpress library: the settings of an editor kind, shared by an editor control and by grid cells.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The settings of an editor: appearance, border, read-only state and the events an editor
    /// raises. It creates the editor control, the view info and the painter of its kind, which
    /// the registry finds by <see cref="EditorTypeName"/>.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private BorderStyles _borderStyle = BorderStyles.Default;
        private bool _readOnly;
        private string _nullText = string.Empty;
        private int _lockCount;

        /// <summary>Creates the settings.</summary>
        public RepositoryItem()
        {
            Appearance.Changed += onAppearanceChanged;
            AppearanceReadOnly.Changed += onAppearanceChanged;
            AppearanceFocused.Changed += onAppearanceChanged;
        }

        /// <summary>Raised when a setting changes, so that editors showing it repaint.</summary>
        internal event EventHandler Changed;

        /// <summary>Raised when a key goes down in an editor of these settings.</summary>
        public event KeyEventHandler KeyDown;

        /// <summary>Raised when a key goes up in an editor of these settings.</summary>
        public event KeyEventHandler KeyUp;

        /// <summary>Raised when a character is typed in an editor of these settings.</summary>
        public event KeyPressEventHandler KeyPress;

        /// <summary>Raised when a mouse button goes down in an editor of these settings.</summary>
        public event MouseEventHandler MouseDown;

        /// <summary>Raised when the mouse leaves an editor of these settings.</summary>
        public event EventHandler MouseLeave;

        /// <summary>Raised when an editor of these settings is clicked.</summary>
        public event EventHandler Click;

        /// <summary>Raised when an editor of these settings is double-clicked.</summary>
        public event EventHandler DoubleClick;

        /// <summary>Raised when an editor of these settings validates its value.</summary>
        public event CancelEventHandler Validating;

        /// <summary>Raised when the value of an editor of these settings changes.</summary>
        public event EventHandler EditValueChanged;

        /// <summary>The name of the editor kind; the registry maps it to the editor, view info and painter types.</summary>
        public virtual string EditorTypeName => string.Empty;

        /// <summary>The name of the settings.</summary>
        public string Name { get; set; }

        /// <summary>Colours and font of the editor.</summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>Colours and font of a read-only editor.</summary>
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();

        /// <summary>Colours and font of the focused editor.</summary>
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();

        /// <summary>Whether text may carry HTML tags.</summary>
        public DefaultBoolean AllowHtmlDraw { get; set; }

        /// <summary>Whether the editor sizes its height to its font.</summary>
        public bool AutoHeight { get; set; } = true;

        /// <summary>The border.</summary>
        public BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; OnPropertiesChanged(); } }

        /// <summary>Whether the value can be edited.</summary>
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertiesChanged(); } }

        /// <summary>The text shown for an empty value.</summary>
        public string NullText { get => _nullText; set { _nullText = value ?? string.Empty; OnPropertiesChanged(); } }

        /// <summary>What a grid export writes for a cell of these settings.</summary>
        public ExportMode ExportMode { get; set; }

        /// <summary>The context menu of the editors of these settings.</summary>
        public ContextMenu ContextMenu { get; set; }

        /// <summary>The editor that owns these settings, or null for settings shared by cells.</summary>
        internal BaseEdit OwnerEdit { get; set; }

        /// <summary>The registration of the kind.</summary>
        internal EditorClassInfo ClassInfo => EditorRegistrationInfo.Default.Editors[EditorTypeName];

        /// <summary>Creates a view info of the kind for these settings.</summary>
        public virtual BaseEditViewInfo CreateViewInfo()
        {
            EditorClassInfo info = ClassInfo;
            if (info == null || info.ViewInfoType == null)
                return new BaseEditViewInfo(this);
            return (BaseEditViewInfo)Activator.CreateInstance(info.ViewInfoType, this);
        }

        /// <summary>The painter of the kind.</summary>
        public virtual BaseEditPainter CreatePainter()
        {
            return ClassInfo?.Painter ?? new BaseEditPainter();
        }

        /// <summary>Creates an editor control of the kind with a copy of these settings.</summary>
        public virtual BaseEdit CreateEditor()
        {
            EditorClassInfo info = ClassInfo;
            if (info == null)
                throw new InvalidOperationException("No editor is registered as '" + EditorTypeName + "'.");
            var editor = (BaseEdit)Activator.CreateInstance(info.EditorType);
            editor.Properties.Assign(this);
            return editor;
        }

        /// <summary>Stops change notification until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _lockCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/> and notifies the change.</summary>
        public void EndUpdate()
        {
            if (_lockCount > 0 && --_lockCount == 0)
                OnPropertiesChanged();
        }

        /// <summary>Starts initialization by a designer.</summary>
        public void BeginInit()
        {
            BeginUpdate();
        }

        /// <summary>Ends initialization by a designer.</summary>
        public void EndInit()
        {
            EndUpdate();
        }

        /// <summary>The text of a value as the editor shows it.</summary>
        protected internal virtual string GetDisplayText(object editValue)
        {
            if (editValue == null || editValue is DBNull)
                return NullText;
            return Convert.ToString(editValue);
        }

        /// <summary>The width a cell needs to show <paramref name="displayText"/> of <paramref name="editValue"/> in <paramref name="font"/>.</summary>
        protected internal virtual int CalcBestFitWidth(System.Drawing.Graphics g, object editValue, string displayText, System.Drawing.Font font)
        {
            return TextRenderer.MeasureText(g, displayText, font).Width + 10;
        }

        /// <summary>The text of a value as it is edited: empty for no value.</summary>
        internal string GetEditText(object editValue)
        {
            return editValue == null || editValue is DBNull ? string.Empty : Convert.ToString(editValue);
        }

        /// <summary>Whether a value shows the null text.</summary>
        internal bool IsNullValue(object editValue)
        {
            return editValue == null || editValue is DBNull || editValue is string text && text.Length == 0;
        }

        /// <summary>Copies the settings and event handlers of other settings of the same kind.</summary>
        protected internal virtual void Assign(RepositoryItem item)
        {
            if (item == null || item == this)
                return;
            BeginUpdate();
            try
            {
                Name = item.Name;
                Appearance.Assign(item.Appearance);
                AppearanceReadOnly.Assign(item.AppearanceReadOnly);
                AppearanceFocused.Assign(item.AppearanceFocused);
                AllowHtmlDraw = item.AllowHtmlDraw;
                AutoHeight = item.AutoHeight;
                _borderStyle = item._borderStyle;
                _readOnly = item._readOnly;
                _nullText = item._nullText;
                ExportMode = item.ExportMode;
                ContextMenu = item.ContextMenu;
                KeyDown = item.KeyDown;
                KeyUp = item.KeyUp;
                KeyPress = item.KeyPress;
                MouseDown = item.MouseDown;
                MouseLeave = item.MouseLeave;
                Click = item.Click;
                DoubleClick = item.DoubleClick;
                Validating = item.Validating;
                EditValueChanged = item.EditValueChanged;
            }
            finally
            {
                EndUpdate();
            }
        }

        internal void RaiseKeyDown(object sender, KeyEventArgs e) { KeyDown?.Invoke(sender, e); }

        internal void RaiseKeyUp(object sender, KeyEventArgs e) { KeyUp?.Invoke(sender, e); }

        internal void RaiseKeyPress(object sender, KeyPressEventArgs e) { KeyPress?.Invoke(sender, e); }

        internal void RaiseMouseDown(object sender, MouseEventArgs e) { MouseDown?.Invoke(sender, e); }

        internal void RaiseMouseLeave(object sender, EventArgs e) { MouseLeave?.Invoke(sender, e); }

        internal void RaiseClick(object sender, EventArgs e) { Click?.Invoke(sender, e); }

        internal void RaiseDoubleClick(object sender, EventArgs e) { DoubleClick?.Invoke(sender, e); }

        internal void RaiseValidating(object sender, CancelEventArgs e) { Validating?.Invoke(sender, e); }

        internal void RaiseEditValueChanged(object sender, EventArgs e) { EditValueChanged?.Invoke(sender, e); }

        /// <summary>Tells editors showing these settings to lay out and repaint.</summary>
        protected internal void OnPropertiesChanged()
        {
            if (_lockCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }

        private void onAppearanceChanged(object sender, EventArgs e)
        {
            OnPropertiesChanged();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>What an export writes for an editor's cell: its value or its display text.</summary>
    public enum ExportMode { Default, Value, DisplayText }
}
