/*
 * A COM-visible editor for keyboard shortcuts: a grid with Expand All, Collapse All, Print and
 * Reset buttons. The host supplies data through events. SetLayout pulls the current shortcuts via
 * ShortcutsInfoRequested and builds a presenter through Factory. After every load, reset or edit,
 * the control asks ValidationInfoRequested for validation results and passes them to the
 * presenter. SetLayout must run, with a ShortcutsInfoRequested subscriber, before UpdateShortcuts.
 * KeysUtility turns key combinations into display text using US English key names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Button;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using VerticalGridControl = QUAREVIA.Framework.UI.Controls.VerticalLayout.VerticalGridControl;
using VerticalLayout = QUAREVIA.Framework.UI.Controls.VerticalLayout;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    /// <summary>
    /// Exposes the events to COM clients through the IAxEditorControlEvents source interface.
    /// </summary>
    [ComSourceInterfaces(typeof(IAxEditorControlEvents))]
    public class AxEditorControl : WindowAx, IAxEditorControl, IEditorView
    {
        /// <summary>
        /// Handlers fill the array passed by ref; callers start from an empty array, so a handler
        /// that leaves it alone yields no shortcuts.
        /// </summary>
        public delegate void ShortcutsInfoRequestedDelegate(ref ShortcutInfo[] shortcutInfos);
        public event ShortcutsInfoRequestedDelegate ShortcutsInfoRequested;

        public event ShortcutsInfoRequestedDelegate DefaultShortcutsInfoRequested;

        public delegate bool ShortcutChangedDelegate(string commandName, uint shortcut);
        public event ShortcutChangedDelegate ShortcutChanged;

        public delegate void ValidationInfoRequestedDelegate(ref ValidationInfo[] validationInfos);
        public event ValidationInfoRequestedDelegate ValidationInfoRequested;

        private static readonly Font GridFont = new Font("Tahoma", 11, GraphicsUnit.Pixel);
        /// <summary>
        /// Stays null until SetLayout runs with a ShortcutsInfoRequested subscriber; while set, it
        /// is held in components so Dispose releases it.
        /// </summary>
        private EditorPresenterBase _presenter;
        private System.ComponentModel.IContainer components;

        public AxEditorControl()
            : base()
        {
            InitializeComponent();

            BackColor = Color.FromArgb(244, 244, 244);
            _verticalGridControl.Font = GridFont;
            _verticalGridControl.Columns.Add(new VerticalLayout.Column("Command description", new VerticalLayout.ColumnWidth(29, VerticalLayout.ColumnWidthUnit.Pixel)));
            _verticalGridControl.Columns.Add(new VerticalLayout.Column("Shortcut", new VerticalLayout.ColumnWidth(25, VerticalLayout.ColumnWidthUnit.Pixel)));

            // The designer code never assigns components, so it is created here; SetLayout and
            // Dispose both rely on it being non-null.
            if (components == null)
            {
                components = new Container();
            }
        }

        protected override string InheritorName => "Keyboard Shortcuts editor control";

        /// <summary>
        /// Rebuilds the presenter. The old one is removed from the container before being disposed,
        /// and its rows are cleared. Without a ShortcutsInfoRequested subscriber, no new presenter
        /// is made, and UpdateShortcuts will then throw.
        /// </summary>
        public void SetLayout(LayoutType layoutType)
        {
            if (_presenter != null)
            {
                components.Remove(_presenter);
                _presenter.Dispose();
                _presenter = null;

                _verticalGridControl.Rows.Clear();
            }

            if (ShortcutsInfoRequested != null)
            {
                var infos = new ShortcutInfo[] { };
                // ReSharper disable once PossibleNullReferenceException
                ShortcutsInfoRequested(ref infos);
                _presenter = Factory.CreateEditorPresenter(layoutType, infos);
                components.Add(_presenter);
                _presenter.Initialize(this);

                // Validation runs only after Initialize, so the presenter is ready to show the
                // results.
                requestValidationInfoAndUpdateState();
            }
        }

        public void UpdateShortcuts(ShortcutInfo[] shortcutInfos)
        {
            if (_presenter == null)
            {
                throw new InvalidOperationException("Can't update shortcuts before SetLayout was called.");
            }

            _presenter.ResetShortcuts(shortcutInfos);
            requestValidationInfoAndUpdateState();
        }

        /// <summary>
        /// When empty is true, or no presenter exists, this returns a zero-length array; otherwise
        /// it returns a new array built from the presenter's list.
        /// </summary>
        public ShortcutInfo[] GetShortcuts(bool empty)
        {
            if (_presenter != null && !empty)
            {
                return new List<ShortcutInfo>(_presenter.GetShortcutsInfos()).ToArray();
            }
            return new ShortcutInfo[] { };
        }

        public VerticalGridControl Control => 
            _verticalGridControl;

        /// <summary>
        /// The Keys value is cast directly to uint, so modifier bits stay in the high word; for
        /// example, Ctrl+S is 0x20000 | 0x53 = 0x20053. With no subscriber, nothing is forwarded
        /// and validation is not refreshed.
        /// </summary>
        public void OnShortcutChanged(string commandName, Keys proposedShortcut)
        {
            if (ShortcutChanged != null)
            {
                ShortcutChanged(commandName, (uint)proposedShortcut);
                requestValidationInfoAndUpdateState();
            }
        }

        /// <summary>
        /// Does nothing unless both a validation handler and a presenter exist.
        /// </summary>
        private void requestValidationInfoAndUpdateState()
        {
            if (ValidationInfoRequested == null || _presenter == null)
            {
                return;
            }

            var validationInfos = new ValidationInfo[] { };
            ValidationInfoRequested(ref validationInfos);
            _presenter.UpdateValidationState(validationInfos);
        }

        private void handleExpandAllClick(object sender, EventArgs eventArgs)
        {
            _verticalGridControl.ExpandAll();
        }

        private void handleCollapseAllClick(object sender, EventArgs eventArgs)
        {
            _verticalGridControl.CollapseAll();
        }

        /// <summary>
        /// Writes the presenter's summary as indented XML to a fixed file name in the temp folder,
        /// overwriting any earlier copy, and then opens it with the shell's default handler. Any
        /// failure is logged and shown in a message box rather than rethrown.
        /// </summary>
        private void handlePrintShortcutsClick(object sender, EventArgs e)
        {
            try
            {
                System.Xml.XmlDocument xmlDoc = _presenter.BuildHtmlSummary();
                var doc_path = Path.Combine(Path.GetTempPath(), "quarevia_keyboard_shortcuts.html");
                using (var xtw = new System.Xml.XmlTextWriter(doc_path, System.Text.Encoding.UTF8))
                {
                    xtw.Formatting = System.Xml.Formatting.Indented;
                    xtw.Indentation = 3;
                    xmlDoc.WriteTo(xtw);
                }

                Process.Start(doc_path);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while generating shortcuts summary");
                var parent = FormUtil.FindActiveForm();
                MessageBox.Show(parent, ex.Message,
                    "Error while generating shortcuts summary",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.None);
            }
        }

        /// <summary>
        /// Only an explicit Yes in the confirmation dialog replaces the shortcuts with the host's
        /// defaults and refreshes validation.
        /// </summary>
        private void handleResetShortcutsClick(object sender, EventArgs e)
        {
            if (DefaultShortcutsInfoRequested == null || _presenter == null)
            {
                return;
            }

            var parent = FormUtil.FindActiveForm();
            if (MessageBox.Show(parent, "Do you really want to Reset Shortcuts to their default values?",
                    "Keyboard Keys",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error, DialogResult.None) != DialogResult.Yes)
            {
                return;
            }

            var infos = new ShortcutInfo[] { };
            // ReSharper disable once PossibleNullReferenceException
            DefaultShortcutsInfoRequested(ref infos);
            _presenter.ResetShortcuts(infos);
            requestValidationInfoAndUpdateState();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the presenter it holds.
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxEditorControl));
            _verticalGridControl = new VerticalGridControl();
            TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Button _resetShortcuts;
            _resetShortcuts = new QUAREVIA.Framework.UI.Controls.Button.Button();
            Button _printShortcuts;
            _printShortcuts = new QUAREVIA.Framework.UI.Controls.Button.Button();
            Button _collapseAll;
            _collapseAll = new QUAREVIA.Framework.UI.Controls.Button.Button();
            Button _expandAll;
            _expandAll = new QUAREVIA.Framework.UI.Controls.Button.Button();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 5;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.Controls.Add(_resetShortcuts, 4, 1);
            tableLayoutPanel.Controls.Add(_printShortcuts, 3, 1);
            tableLayoutPanel.Controls.Add(_verticalGridControl, 0, 0);
            tableLayoutPanel.Controls.Add(_collapseAll, 1, 1);
            tableLayoutPanel.Controls.Add(_expandAll, 0, 1);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 2;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.Size = new System.Drawing.Size(459, 509);
            tableLayoutPanel.TabIndex = 6;
            // 
            // _resetShortcuts
            // 
            _resetShortcuts.Dock = System.Windows.Forms.DockStyle.Right;
            _resetShortcuts.Image = null;
            _resetShortcuts.Location = new System.Drawing.Point(356, 479);
            _resetShortcuts.Name = "_resetShortcuts";
            _resetShortcuts.Padding = new System.Windows.Forms.Padding(8, 5, 8, 5);
            _resetShortcuts.Size = new System.Drawing.Size(100, 27);
            _resetShortcuts.TabIndex = 5;
            _resetShortcuts.Text = "Reset Shortcuts";
            _resetShortcuts.Toggle2 = false;
            _resetShortcuts.UseVisualStyleBackColor = true;
            _resetShortcuts.Click += new System.EventHandler(handleResetShortcutsClick);
            // 
            // _printShortcuts
            // 
            _printShortcuts.Dock = System.Windows.Forms.DockStyle.Right;
            _printShortcuts.Image = (System.Drawing.Image)(resources.GetObject("_printShortcuts.Image"));
            _printShortcuts.Location = new System.Drawing.Point(323, 479);
            _printShortcuts.Name = "_printShortcuts";
            _printShortcuts.Size = new System.Drawing.Size(27, 27);
            _printShortcuts.TabIndex = 4;
            _printShortcuts.Toggle2 = false;
            _printShortcuts.UseVisualStyleBackColor = true;
            _printShortcuts.Click += new System.EventHandler(handlePrintShortcutsClick);
            // 
            // _verticalGridControl
            // 
            _verticalGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            _verticalGridControl.ButtonMouseOverPressedToggledBackColor = System.Drawing.Color.FromArgb(207, 103, 0);
            _verticalGridControl.ButtonPressedToggleBackColor = System.Drawing.Color.FromArgb(242, 121, 0);
            tableLayoutPanel.SetColumnSpan(_verticalGridControl, 5);
            _verticalGridControl.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            _verticalGridControl.Location = new System.Drawing.Point(3, 3);
            _verticalGridControl.Name = "_verticalGridControl";
            _verticalGridControl.Size = new System.Drawing.Size(453, 470);
            _verticalGridControl.TabIndex = 1;
            _verticalGridControl.Text = "VerticalGridControl";
            // 
            // _collapseAll
            // 
            _collapseAll.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            _collapseAll.Image = null;
            _collapseAll.Location = new System.Drawing.Point(109, 479);
            _collapseAll.Name = "_collapseAll";
            _collapseAll.Padding = new System.Windows.Forms.Padding(8, 5, 8, 5);
            _collapseAll.Size = new System.Drawing.Size(100, 27);
            _collapseAll.TabIndex = 3;
            _collapseAll.Text = "Collapse All";
            _collapseAll.Toggle2 = false;
            _collapseAll.UseVisualStyleBackColor = true;
            _collapseAll.Click += new System.EventHandler(handleCollapseAllClick);
            // 
            // _expandAll
            // 
            _expandAll.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            _expandAll.Image = null;
            _expandAll.Location = new System.Drawing.Point(3, 479);
            _expandAll.Name = "_expandAll";
            _expandAll.Padding = new System.Windows.Forms.Padding(8, 5, 8, 5);
            _expandAll.Size = new System.Drawing.Size(100, 27);
            _expandAll.TabIndex = 2;
            _expandAll.Text = "Expand All";
            _expandAll.Toggle2 = false;
            _expandAll.UseVisualStyleBackColor = true;
            _expandAll.Click += new System.EventHandler(handleExpandAllClick);
            // 
            // AxEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "AxEditorControl";
            Size = new System.Drawing.Size(459, 509);
            tableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion

        private VerticalGridControl _verticalGridControl;
    }

    internal static class KeysUtility
    {
        /// <summary>
        /// Writes the key name first, then inserts each modifier at the front in the order Alt,
        /// Shift, Control. The result therefore reads Control, Shift, Alt, key, joined by " + ". If
        /// hotkey is None, the text ends with a trailing " + ".
        /// </summary>
        public static string FormatShortcut(Keys modifiers, Keys hotkey)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(hotkey == Keys.None ? String.Empty : FormatKey(hotkey));

            if ((modifiers & Keys.Alt) == Keys.Alt)
                sb.Insert(0, FormatKey(Keys.Menu) + " + ");
            if ((modifiers & Keys.Shift) == Keys.Shift)
                sb.Insert(0, FormatKey(Keys.ShiftKey) + " + ");
            if ((modifiers & Keys.Control) == Keys.Control)
                sb.Insert(0, FormatKey(Keys.ControlKey) + " + ");
            return sb.ToString();
        }

        /// <summary>
        /// Splits a combined Keys value with the Modifiers and KeyCode masks.
        /// </summary>
        public static string FormatShortcut(Keys shortcut)
        {
            return FormatShortcut(shortcut & Keys.Modifiers,
                shortcut & Keys.KeyCode);
        }

        // Key names are resolved using the US English layout.
        [ThreadStatic]
        private static IntPtr USEnglishKeyboardLayout = IntPtr.Zero;
        /// <summary>
        /// The layout handle is loaded at most once per thread, because the field is ThreadStatic.
        /// MapVirtualKeyEx with map type 0 turns the virtual key into a scan code.
        /// </summary>
        public static string FormatKey(Keys keyCode)
        {
            if (USEnglishKeyboardLayout == IntPtr.Zero)
            {
                USEnglishKeyboardLayout = Win32.LoadKeyboardLayout("00000409", 0);
            }
            UInt32 vkCode = Win32.MapVirtualKeyEx((UInt32)keyCode, 0, USEnglishKeyboardLayout);

            switch (keyCode)
            {
                // These keys share scan codes with numeric keypad keys. Adding 0x100 sets bit 24
                // after the shift below, which is the extended-key flag, so the dedicated key's
                // name is returned. For example, scan code 0x47 becomes 0x147, and the lParam
                // becomes 0x01470000.
                case Keys.Prior: 
                case Keys.Next:

                case Keys.End:
                case Keys.Home:

                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:

                case Keys.Insert:
                case Keys.Delete:
                    vkCode += 0x100;
                    break;
            }

            // GetKeyNameText expects the scan code in bits 16 to 23 of its lParam, hence the shift
            // by 16; names are limited to the 64-character buffer.
            StringBuilder keyName = new StringBuilder(64);
            Win32.GetKeyNameText((Int32)vkCode << 16, keyName, keyName.Capacity);
            return keyName.ToString();
        }
    }
}
