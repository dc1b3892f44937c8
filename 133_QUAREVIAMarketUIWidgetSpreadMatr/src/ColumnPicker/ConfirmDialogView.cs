/*
 * A user control that asks whether to remove a cell and records one of three outcomes: remove it,
 * keep it, or open the full list configurator through the "configure" link. Each of the two
 * buttons and the link first stores its outcome in the result field and then raises CloseDialog. A
 * host such as DialogWrapper closes its form on that event and can then read DialogResult and
 * DoNotWarnAgain. The result is reset to canceled each time the control becomes visible, so
 * closing the window in any other way counts as keeping the cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
  internal sealed class ConfirmDialogView : UserControl, IDialogView
  {
    public event EventHandler CloseDialog;

    string IDialogView.Title
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return "Confirm";
      }
    }

    /// <summary>
    /// A hosting form binds this as its accept button, so Enter confirms the removal.
    /// </summary>
    Button IDialogView.AcceptButton
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return _removeCellButton;
      }
    }

    /// <summary>
    /// A hosting form binds this as its cancel button, so Escape keeps the cell.
    /// </summary>
    Button IDialogView.CancelButton
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return _doNotRemoveCellButton;
      }
    }

    public ConfirmDialogResult DialogResult
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return _dialogResult;
      }
    }

    public bool DoNotWarnAgain
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        // Read from the checkbox at the moment of the call, so it reports the box's current state
        // and not a value saved at close.
        return _doNotWarnCheckBox.Checked;
      }
    }

    public ConfirmDialogView()
    {
      InitializeComponent();
    }

    private void preferencesLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      _dialogResult = ConfirmDialogResult.OpenFullListConfigurator;
      onClose();
    }

    private void removeCellButton_Click(object sender, EventArgs e)
    {
      _dialogResult = ConfirmDialogResult.OperationConfirmed;
      onClose();
    }

    private void doNotRemoveCellButton_Click(object sender, EventArgs e)
    {
      _dialogResult = ConfirmDialogResult.OperationCanceled;
      onClose();
    }

    /// <summary>
    /// Callers set _dialogResult before calling this, because a handler may close the host form at
    /// once and read the result.
    /// </summary>
    void onClose()
    {
      QUAREVIA.Framework.Core.Utility.EventsHelper.InvokeEventHandler(CloseDialog, this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Each showing starts as canceled, so a choice from an earlier showing is not reused.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      if(Visible)
      {
        _dialogResult = ConfirmDialogResult.OperationCanceled;
      }

      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// Draws a separator 3 pixels above the checkbox. It starts at the message label's left edge
    /// and ends at whichever is smaller: the label's right edge, or the control's Right minus 10.
    /// Example: with the label spanning 60 to 462 and Right at 428, the line ends at min(462, 418)
    /// = 418.
    /// </summary>
    protected override void OnPaint(PaintEventArgs args)
    {
      int yCoordinate = _doNotWarnCheckBox.Top - 3;
      args.Graphics.DrawLine(SystemPens.ControlDark, _messageLabel.Left, yCoordinate, Math.Min(_messageLabel.Right, Right - MESSAGE_LINE_RIGHT_PADDING), yCoordinate);
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if(components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// The link label sits at (71, 34), over the blank run in the third line of the message label,
    /// so "configure" reads as part of the sentence.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmDialogView));
      _doNotWarnCheckBox = new CheckBox();
      _doNotRemoveCellButton = new Button();
      _removeCellButton = new Button();
      _preferencesLinkLabel = new LinkLabel();
      _messageLabel = new Label();
      _warningPictureBox = new PictureBox();
      ((ISupportInitialize)(_warningPictureBox)).BeginInit();
      SuspendLayout();
      // 
      // _doNotWarnCheckBox
      // 
      _doNotWarnCheckBox.Location = new System.Drawing.Point(73, 110);
      _doNotWarnCheckBox.Name = "_doNotWarnCheckBox";
      _doNotWarnCheckBox.Size = new System.Drawing.Size(201, 17);
      _doNotWarnCheckBox.TabIndex = 0;
      _doNotWarnCheckBox.Text = "Don't warn me about this again.";
      _doNotWarnCheckBox.UseVisualStyleBackColor = true;
      // 
      // _doNotRemoveCellButton
      // 
      _doNotRemoveCellButton.AutoHeight = false;
      _doNotRemoveCellButton.Image = null;
      _doNotRemoveCellButton.Location = new System.Drawing.Point(198, 70);
      _doNotRemoveCellButton.Name = "_doNotRemoveCellButton";
      _doNotRemoveCellButton.Size = new System.Drawing.Size(130, 29);
      _doNotRemoveCellButton.TabIndex = 1;
      _doNotRemoveCellButton.Text = "Don't Remove the cell";
      _doNotRemoveCellButton.UseVisualStyleBackColor = true;
      _doNotRemoveCellButton.Click += doNotRemoveCellButton_Click;
      // 
      // _removeCellButton
      // 
      _removeCellButton.AutoHeight = false;
      _removeCellButton.Image = null;
      _removeCellButton.Location = new System.Drawing.Point(90, 70);
      _removeCellButton.Name = "_removeCellButton";
      _removeCellButton.Size = new System.Drawing.Size(101, 29);
      _removeCellButton.TabIndex = 2;
      _removeCellButton.Text = "Remove the cell";
      _removeCellButton.UseVisualStyleBackColor = true;
      _removeCellButton.Click += removeCellButton_Click;
      // 
      // _preferencesLinkLabel
      // 
      _preferencesLinkLabel.Location = new System.Drawing.Point(71, 34);
      _preferencesLinkLabel.Margin = new Padding(0);
      _preferencesLinkLabel.Name = "_preferencesLinkLabel";
      _preferencesLinkLabel.Size = new System.Drawing.Size(51, 13);
      _preferencesLinkLabel.TabIndex = 3;
      _preferencesLinkLabel.TabStop = true;
      _preferencesLinkLabel.Text = "configure";
      _preferencesLinkLabel.LinkClicked += preferencesLinkLabel_LinkClicked;
      // 
      // _messageLabel
      // 
      _messageLabel.Location = new System.Drawing.Point(60, 8);
      _messageLabel.Name = "_messageLabel";
      _messageLabel.Size = new System.Drawing.Size(402, 59);
      _messageLabel.TabIndex = 4;
      _messageLabel.Text = "Removing this cell also remove related strategies instruments\r\nin the Spread Matrix. You can manage the full list of instruments shown\r\nin                 dialog.";
      // 
      // _warningPictureBox
      // 
      _warningPictureBox.Cursor = Cursors.Arrow;
      _warningPictureBox.Image = (Image)resources.GetObject("_warningPictureBox.Image");
      _warningPictureBox.Location = new System.Drawing.Point(14, 11);
      _warningPictureBox.Name = "_warningPictureBox";
      _warningPictureBox.Size = new System.Drawing.Size(32, 37);
      _warningPictureBox.TabIndex = 5;
      _warningPictureBox.TabStop = false;
      // 
      // ConfirmDialogView
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = SystemColors.ControlLight;
      Controls.Add(_preferencesLinkLabel);
      Controls.Add(_warningPictureBox);
      Controls.Add(_messageLabel);
      Controls.Add(_removeCellButton);
      Controls.Add(_doNotRemoveCellButton);
      Controls.Add(_doNotWarnCheckBox);
      Name = "ConfirmDialogView";
      Size = new System.Drawing.Size(428, 130);
      ((ISupportInitialize)(_warningPictureBox)).EndInit();
      ResumeLayout(false);
    }

    /// <summary>
    /// Starts as canceled and is set back to canceled on every showing.
    /// </summary>
    private ConfirmDialogResult _dialogResult = ConfirmDialogResult.OperationCanceled;
    private CheckBox _doNotWarnCheckBox;
    private Button _doNotRemoveCellButton;
    private Button _removeCellButton;
    private LinkLabel _preferencesLinkLabel;
    private Label _messageLabel;
    private PictureBox _warningPictureBox;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Keeps the separator line at least this many pixels short of the control's right edge.
    /// </summary>
    private const int MESSAGE_LINE_RIGHT_PADDING = 10;
  }
}
