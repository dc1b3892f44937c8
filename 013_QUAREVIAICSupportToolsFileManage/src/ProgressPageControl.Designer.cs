namespace QUAREVIA.ICSupportTools.FileManager
{
   partial class ProgressPageControl
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && (components != null) )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressPageControl));
            this._progressBar = new QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar();
            this._worker = new System.ComponentModel.BackgroundWorker();
            DevExpress.XtraEditors.LabelControl _pleaseWaitLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.TableLayoutPanel _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ContentPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.CaptionLabel.Appearance.Options.UseFont = true;
            this.CaptionLabel.Appearance.Options.UseForeColor = true;
            // 
            // DetailsLabel
            // 
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(_tableLayoutPanel);
            // 
            // _pleaseWaitLabel
            // 
            resources.ApplyResources(_pleaseWaitLabel, "_pleaseWaitLabel");
            _pleaseWaitLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _pleaseWaitLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _pleaseWaitLabel.Appearance.Options.UseFont = true;
            _pleaseWaitLabel.Appearance.Options.UseForeColor = true;
            _pleaseWaitLabel.Appearance.Options.UseTextOptions = true;
            _pleaseWaitLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            _pleaseWaitLabel.Name = "_pleaseWaitLabel";
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            _tableLayoutPanel.Controls.Add(_pleaseWaitLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(this._progressBar, 0, 1);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Inertial = false;
            this._progressBar.InertialTimeOut = 250;
            this._progressBar.Interval = 150;
            this._progressBar.Name = "_progressBar";
            this._progressBar.TimeOut = 0;
            // 
            // _worker
            // 
            this._worker.WorkerReportsProgress = true;
            this._worker.WorkerSupportsCancellation = true;
            this._worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.workerDoWork);
            this._worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.workerRunWorkerCompleted);
            this._worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.workerProgressChanged);
            // 
            // ProgressPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.MinimumSize = new System.Drawing.Size(320, 150);
            this.Name = "ProgressPageControl";
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

      }

      #endregion

      private QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar _progressBar;
      private System.ComponentModel.BackgroundWorker _worker;
   }
}
