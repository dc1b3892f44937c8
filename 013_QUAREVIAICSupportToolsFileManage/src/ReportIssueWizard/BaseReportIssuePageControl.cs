/*
 * Base wizard page for the issue-report pages. It adds a bold label that shows
 * FileManagerContext.SerialNumber formatted through the SerialNumber resource string, and it
 * styles the inherited caption and details labels.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using QUAREVIA.ICSupportTools.Controls.Wizard;
    using DevExpress.XtraEditors;
    
    public class BaseReportIssuePageControl : WizardPageControl
       {
           private IContainer components;
           private LabelControl _serialNumberLabel;
           
           public BaseReportIssuePageControl()
           {
               InitializeComponent();
           }

           protected override void OnLoad( EventArgs e )
           {
               base.OnLoad( e );

               // In the designer this is skipped, so the label keeps its designer text and
               // FileManagerContext is not read.
               if( !DesignMode )
               {
                   _serialNumberLabel.Text = string.Format( Properties.Resource.SerialNumber, FileManagerContext.SerialNumber );
               }
           }

           /// <summary>
           /// Disposes the designer component container before the base control is disposed.
           /// </summary>
           protected override void Dispose( bool disposing )
           {
               if( disposing && ( components != null ) )
               {
                   components.Dispose();
               }

               base.Dispose( disposing );
           }

           #region Component Designer generated code

           /// <summary> 
           /// Required method for Designer support - do not modify 
           /// the contents of this method with the code editor.
           /// </summary>
           private void InitializeComponent()
           {
               ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseReportIssuePageControl));
               this._serialNumberLabel = new LabelControl();
               this.SuspendLayout();
               // 
               // CaptionLabel
               // 
               this.CaptionLabel.Appearance.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
               this.CaptionLabel.Appearance.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
               this.CaptionLabel.Appearance.Options.UseFont = true;
               this.CaptionLabel.Appearance.Options.UseForeColor = true;
               // 
               // DetailsLabel
               // 
               this.DetailsLabel.Appearance.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
               this.DetailsLabel.Appearance.Options.UseForeColor = true;
               this.DetailsLabel.Appearance.Options.UseTextOptions = true;
               this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
               this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
               resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
               // 
               // _serialNumberLabel
               // 
               this._serialNumberLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
               this._serialNumberLabel.Appearance.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
               this._serialNumberLabel.Appearance.Options.UseFont = true;
               this._serialNumberLabel.Appearance.Options.UseForeColor = true;
               resources.ApplyResources(this._serialNumberLabel, "_serialNumberLabel");
               this._serialNumberLabel.Name = "_serialNumberLabel";
               // 
               // BaseReportIssuePageControl
               // 
               resources.ApplyResources(this, "$this");
               this.AutoScaleMode = AutoScaleMode.Font;
               this.Controls.Add(this._serialNumberLabel);
               this.Name = "BaseReportIssuePageControl";
               this.Controls.SetChildIndex(this.CaptionLabel, 0);
               this.Controls.SetChildIndex(this.DetailsLabel, 0);
               this.Controls.SetChildIndex(this._serialNumberLabel, 0);
               this.ResumeLayout(false);
               this.PerformLayout();

           }

           #endregion
       }
    
}
