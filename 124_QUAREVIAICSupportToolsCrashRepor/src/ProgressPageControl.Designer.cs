using System.ComponentModel;
using System.Windows.Forms;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    partial class ProgressPageControl
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressPageControl));
            this._messageLabelControl = new global::DevExpress.XtraEditors.LabelControl();
            this._cancelButton = new global::QUAREVIA.Framework.UI.Controls.Button.Button();
            this._progressBar = new global::QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar();
            this._worker = new global::System.ComponentModel.BackgroundWorker();
            System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
            System.Windows.Forms.FlowLayoutPanel _buttonsFlowLayoutPanel;
            _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _buttonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            _tableLayoutPanel.SuspendLayout();
            _buttonsFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            _tableLayoutPanel.Controls.Add(this._messageLabelControl, 0, 0);
            _tableLayoutPanel.Controls.Add(_buttonsFlowLayoutPanel, 0, 2);
            _tableLayoutPanel.Controls.Add(this._progressBar, 0, 1);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _messageLabelControl
            // 
            resources.ApplyResources(this._messageLabelControl, "_messageLabelControl");
            this._messageLabelControl.Name = "_messageLabelControl";
            // 
            // _buttonsFlowLayoutPanel
            // 
            resources.ApplyResources(_buttonsFlowLayoutPanel, "_buttonsFlowLayoutPanel");
            _buttonsFlowLayoutPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            _buttonsFlowLayoutPanel.Controls.Add(this._cancelButton);
            _buttonsFlowLayoutPanel.Name = "_buttonsFlowLayoutPanel";
            // 
            // _cancelButton
            // 
            this._cancelButton.Appearance = global::QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.AutoWidth = true;
            this._cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Toggle2 = false;
            this._cancelButton.UseVisualStyleBackColor = true;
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
            this._worker.DoWork += new global::System.ComponentModel.DoWorkEventHandler(this.workerDoWork);
            this._worker.ProgressChanged += new global::System.ComponentModel.ProgressChangedEventHandler(this.workerProgressChanged);
            this._worker.RunWorkerCompleted += new global::System.ComponentModel.RunWorkerCompletedEventHandler(this.workerRunWorkerCompleted);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_tableLayoutPanel);
            this.Name = "ProgressPageControl";
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            _buttonsFlowLayoutPanel.ResumeLayout(false);
            _buttonsFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::QUAREVIA.Framework.UI.Controls.Button.Button _cancelButton;
        private global::QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar _progressBar;
        private global::System.ComponentModel.BackgroundWorker _worker;
        private global::DevExpress.XtraEditors.LabelControl _messageLabelControl;
    }
}
