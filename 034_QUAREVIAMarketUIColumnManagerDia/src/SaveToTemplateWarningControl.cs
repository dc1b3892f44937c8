/*
 * A user control that shows a warning icon and three lines of text; the middle line ends in a
 * "save" link. Clicking the link raises OpenSavePageAsDialog, which SaveToTemplateDialog handles
 * by closing its message box. OnLayout stacks the labels on each layout pass and sizes the control
 * to fit them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Separator;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    internal sealed
    class
    SaveToTemplateWarningControl
    :
    UserControl
    {
        #region Public constructors

        public
        SaveToTemplateWarningControl()
        {
            InitializeComponent();

            // Loads the 16×16 warning icon from an embedded resource, found by its full manifest
            // name.
            _warningPictureBox.Image =
                ResourceUtils.CreateImageFromResource( WARNING_IMAGE_FILE_NAME, null );

            // Draws these labels with GDI text rendering rather than GDI+.
            _warningLabelTextPartOne.UseCompatibleTextRendering = false;
            _warningLabelTextPartTwo.UseCompatibleTextRendering = false;
            _warningLabelTextPartThree.UseCompatibleTextRendering = false;
            _warningLinkLabel.UseCompatibleTextRendering = false;
        }

        #endregion

        #region Public events

        /// <summary>
        /// Raised only by a click on the link label, with this control as sender.
        /// </summary>
        public
        event
        EventHandler<EventArgs>
        OpenSavePageAsDialog;

        #endregion

        #region Non-public fields

        private
        global
        ::System.ComponentModel.IContainer
        components;

        #endregion
    
        #region Non-public methods

        #region Override Form events

        protected
        override
        void
        OnLayout( LayoutEventArgs levent )
        {
            base.OnLayout( levent );

            // Stacks part two with no gap; with the designer sizes, part one's bottom is 10 + 13 =
            // 23.
            _warningLabelTextPartTwo.Top = _warningLabelTextPartOne.Bounds.Bottom;
            // Puts the link right after part two, moved left by LINK_SHIFT; with designer sizes
            // the right edge is 57 + 221 = 278, so X = 274.
            _warningLinkLabel.Location =
                new
                Point
                (
                    _warningLabelTextPartTwo.Bounds.Right + LINK_SHIFT,
                    _warningLabelTextPartTwo.Location.Y
                );
            // With designer sizes, part three's top is 23 + 13 = 36.
            _warningLabelTextPartThree.Top = _warningLabelTextPartTwo.Bounds.Bottom;

            // Only line one sets the width: 57 + 257 + 5 = 319. The height ends at part three's
            // bottom, which is 49.
            Size = new Size( _warningLabelTextPartOne.Bounds.Right + RIGHT_MARGIN, _warningLabelTextPartThree.Bounds.Bottom );
            // Keeps equal margins on both sides: with X = 2 and width 319, the separator is 315
            // wide.
            _separator.Width = Width - 2 * _separator.Location.X;
        }

        #endregion

        private
        void
        onWarningLinkLabelClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            EventsHelper.InvokeEventHandler( OpenSavePageAsDialog, this, EventArgs.Empty );
        }

        #region Override Control service methods

        protected
        override
        void
        Dispose( bool disposing )
        {
            // Releases designer components only on an explicit Dispose, not during finalization.
            if ( disposing && ( components != null ) )
                components.Dispose();
            base.Dispose( disposing );
        }

        #endregion

        #region VisualDesigner generated methods

        private
        void
        InitializeComponent()
        {
            this._separator = new global::QUAREVIA.Framework.UI.Controls.Separator.Separator();
            this._warningLabelTextPartOne = new global::System.Windows.Forms.Label();
            this._warningLabelTextPartTwo = new global::System.Windows.Forms.Label();
            this._warningLinkLabel = new global::System.Windows.Forms.LinkLabel();
            this._warningLabelTextPartThree = new global::System.Windows.Forms.Label();
            this._warningPictureBox = new global::System.Windows.Forms.PictureBox();
            ((global::System.ComponentModel.ISupportInitialize)(this._warningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _separator
            // 
            this._separator.Location = new global::System.Drawing.Point(2, 0);
            this._separator.Name = "_separator";
            this._separator.Size = new global::System.Drawing.Size(323, 1);
            this._separator.TabIndex = 5;
            // 
            // _warningLabelTextPartOne
            // 
            this._warningLabelTextPartOne.AutoSize = true;
            this._warningLabelTextPartOne.Location = new global::System.Drawing.Point(57, 10);
            this._warningLabelTextPartOne.Name = "_warningLabelTextPartOne";
            this._warningLabelTextPartOne.Size = new global::System.Drawing.Size(257, 13);
            this._warningLabelTextPartOne.TabIndex = 0;
            this._warningLabelTextPartOne.Text = "Only market data and trading columns will be saved.";
            // 
            // _warningLabelTextPartTwo
            // 
            this._warningLabelTextPartTwo.AutoSize = true;
            this._warningLabelTextPartTwo.Location = new global::System.Drawing.Point(57, 24);
            this._warningLabelTextPartTwo.Name = "_warningLabelTextPartTwo";
            this._warningLabelTextPartTwo.Size = new global::System.Drawing.Size(221, 13);
            this._warningLabelTextPartTwo.TabIndex = 1;
            this._warningLabelTextPartTwo.Text = "To keep your entire Portfolio Monitor, please";
            // 
            // _warningLinkLabel
            // 
            this._warningLinkLabel.AutoSize = true;
            this._warningLinkLabel.Location = new global::System.Drawing.Point(274, 24);
            this._warningLinkLabel.Margin = new global::System.Windows.Forms.Padding(0);
            this._warningLinkLabel.Name = "_warningLinkLabel";
            this._warningLinkLabel.Size = new global::System.Drawing.Size(30, 13);
            this._warningLinkLabel.TabIndex = 2;
            this._warningLinkLabel.TabStop = true;
            this._warningLinkLabel.Text = "save";
            this._warningLinkLabel.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.onWarningLinkLabelClicked);
            // 
            // _warningLabelTextPartThree
            // 
            this._warningLabelTextPartThree.AutoSize = true;
            this._warningLabelTextPartThree.Location = new global::System.Drawing.Point(57, 38);
            this._warningLabelTextPartThree.Margin = new global::System.Windows.Forms.Padding(3, 0, 0, 0);
            this._warningLabelTextPartThree.Name = "_warningLabelTextPartThree";
            this._warningLabelTextPartThree.Size = new global::System.Drawing.Size(85, 13);
            this._warningLabelTextPartThree.TabIndex = 3;
            this._warningLabelTextPartThree.Text = "the whole page.";
            // 
            // _warningPictureBox
            // 
            this._warningPictureBox.Location = new global::System.Drawing.Point(16, 16);
            this._warningPictureBox.Name = "_warningPictureBox";
            this._warningPictureBox.Size = new global::System.Drawing.Size(16, 16);
            this._warningPictureBox.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._warningPictureBox.TabIndex = 4;
            this._warningPictureBox.TabStop = false;
            // 
            // SaveToTemplateWarningControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._separator);
            this.Controls.Add(this._warningLinkLabel);
            this.Controls.Add(this._warningPictureBox);
            this.Controls.Add(this._warningLabelTextPartThree);
            this.Controls.Add(this._warningLabelTextPartTwo);
            this.Controls.Add(this._warningLabelTextPartOne);
            this.Font = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "SaveToTemplateWarningControl";
            this.Size = new global::System.Drawing.Size(327, 55);
            ((global::System.ComponentModel.ISupportInitialize)(this._warningPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private global::System.Windows.Forms.Label _warningLabelTextPartOne;
        private global::System.Windows.Forms.Label _warningLabelTextPartTwo;
        private global::System.Windows.Forms.LinkLabel _warningLinkLabel;
        private global::System.Windows.Forms.Label _warningLabelTextPartThree;
        private global::System.Windows.Forms.PictureBox _warningPictureBox;
        private global::QUAREVIA.Framework.UI.Controls.Separator.Separator _separator;

        #endregion    

        #endregion

        #region Constants

        /// <summary>
        /// A negative value pulls the link left so it closes up against the end of part two.
        /// </summary>
        private const int LINK_SHIFT = -4;
        private const int RIGHT_MARGIN = 5;
        private const string WARNING_IMAGE_FILE_NAME = @"QUAREVIA.Framework.UI.Controls.Resources.quarevia_warning_16.png";

        #endregion
    }
}
