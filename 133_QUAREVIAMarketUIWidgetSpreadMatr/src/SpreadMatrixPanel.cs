/*
 * A self-painting UserControl that hosts a horizontal scroll bar, a vertical scroll bar and the
 * square where they meet. All three are created hidden and exposed so an owner can place and show
 * them. The panel claims most keys and all characters as input, so they reach its key handlers
 * instead of dialog navigation, and it keeps Tab from moving focus. Changing MinimumSize raises
 * MinimumSizeChanged, but only when the new value differs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ScrollBar;
using HScrollBar = QUAREVIA.Framework.UI.Controls.ScrollBar.HScrollBar;
using VScrollBar = QUAREVIA.Framework.UI.Controls.ScrollBar.VScrollBar;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    /// <summary>
    /// Summary description for Panel.
    /// </summary>
    internal class SpreadMatrixPanel : UserControl
    {
        public event EventHandler<EventArgs> MinimumSizeChanged;

        #region Private Fields

        /// <summary> 
        /// Required designer variable.
        /// </summary> 

        private HScrollBar _horizontalScrollBar;
        private VScrollBar _verticalScrollBar;
        private ScrollBarIntersection _scrollBarIntersection;
        private IContainer components;

        #endregion

        public SpreadMatrixPanel()
        {
            InitializeComponent();
            // The control paints every pixel itself, with no background erase and with double
            // buffering, so a paint handler must cover the whole client area.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        internal ScrollBarIntersection ScrollbarIntersection
        {
            get { return _scrollBarIntersection; }
        }

        internal HScrollBar HScrollBar
        {
            get { return _horizontalScrollBar; }
        }

        internal VScrollBar VScrollBar
        {
            get { return _verticalScrollBar; }
        }

        /// <summary>
        /// Components placed in this container are disposed with the panel.
        /// </summary>
        internal IContainer Components
        {
            get
            {
                return components;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // This test sees the raw value, modifiers included. A digit, letter, PageUp, PageDown
            // or Enter therefore matches only with no modifier held; Shift+A, for instance, fails
            // here.
            if (((keyData >= Keys.D0) && (keyData <= Keys.D9))
                || ((keyData >= Keys.A) && (keyData <= Keys.Z))
                || ((keyData == Keys.PageUp) || (keyData == Keys.PageDown) || (keyData == Keys.Enter)))
            {
                return true;
            }

            // Masking off the modifiers lets Tab and End, Home, Left, Up, Right and Down match
            // with any modifier held.
            var key = (keyData & Keys.KeyCode);
            if (((key == Keys.Tab) || ((key >= Keys.End) && (key <= Keys.Down))))
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        protected override void OnResize(EventArgs args)
        {
            // Layout stays suspended while the base resize handlers run, and resumes without
            // forcing a layout pass.
            SuspendLayout();
            base.OnResize(args);
            ResumeLayout(false);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "decimal",
         Justification = "This is base Windows.Forms Control icherited property that would like to override.")]
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set
            {
                if (base.MinimumSize != value)
                {
                    base.MinimumSize = value;
                    EventsHelper.InvokeEventHandler(MinimumSizeChanged, this, EventArgs.Empty);
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _horizontalScrollBar = new HScrollBar();
            _verticalScrollBar = new VScrollBar();
            _scrollBarIntersection = new ScrollBarIntersection();
            _horizontalScrollBar.Location = new System.Drawing.Point(0, 175);
            _horizontalScrollBar.Name = "_horizontalScrollBar";
            _horizontalScrollBar.Size = new System.Drawing.Size(302, 17);
            _horizontalScrollBar.AutoSize = false;
            _horizontalScrollBar.Anchor = AnchorStyles.None;
            _horizontalScrollBar.TabStop = false;
            _horizontalScrollBar.Visible = false;
            // 
            // _verticalScrollBar
            // 
            _verticalScrollBar.Location = new System.Drawing.Point(308, 0);
            _verticalScrollBar.Name = "_verticalScrollBar";
            _verticalScrollBar.Size = new System.Drawing.Size(17, 169);
            _verticalScrollBar.Anchor = AnchorStyles.None;
            _verticalScrollBar.TabStop = false;
            _verticalScrollBar.Visible = false;
            // 
            // _scrollBarIntersection
            // 
            _scrollBarIntersection.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(188)), ((System.Byte)(188)), ((System.Byte)(188)));
            _scrollBarIntersection.Enabled = false;
            _scrollBarIntersection.Location = new System.Drawing.Point(303, 170);
            _scrollBarIntersection.Name = "_scrollBarIntersection";
            _scrollBarIntersection.Size = new System.Drawing.Size(17, 17);
            _scrollBarIntersection.Anchor = AnchorStyles.None;
            _scrollBarIntersection.TabStop = false;
            _scrollBarIntersection.Visible = false;
            SuspendLayout();
            // 
            // SpreadMatrixPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "SpreadMatrixPanel";
            Size = new System.Drawing.Size(457, 130);
            Controls.Add(_scrollBarIntersection);
            Controls.Add(_verticalScrollBar);
            Controls.Add(_horizontalScrollBar);
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returning false keeps Tab from selecting the next control, leaving the key to this
        /// control's own handlers.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void Dispose(bool disposing)
        {
            // Only the components container is freed here; the scroll bars are child controls and
            // are disposed by the base call.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

}
