/*
 * Shows a bordered panel that reports the progress of an update in three stages, with a perpetual
 * progress bar that runs only while the panel is visible. The labels and the bar are built once in
 * InitializeComponent during construction. After that, callers push counts through DisplayMetrics,
 * which turns them into status text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Monitor.Service.MonitorControllerContract;

using QUAREVIA.Framework.UI.Controls.ProgressBar;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.InformationBox {
    public sealed class InformationBox : UserControl {
        private IContainer components;

        private Label _lbCaption;
        private Label _lbPreparingUpdtateValue;
        private Label _lbResolvingSymbolsValue;
        private Label _lbRetrievingDataValue;
        private Label _lbRetrievingDataCaption;
        private Label _lbResolvingSymbolsCaption;
        private Label _lbPreparingUpdtateCaption;
        private QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar _progressBar;

        public InformationBox() {
            InitializeComponent();
        }

        /// <summary>
        /// The first stage reads "Complete" only when the completed studies equal the total. For
        /// example, 3 of 5 shows "In progress", while 0 of 0 shows "Complete". The other two stages
        /// show the raw counts, such as "12 of 40".
        /// </summary>
        public void DisplayMetrics(MetricsData metricsData) {
            _lbPreparingUpdtateValue.Text = metricsData.StudiesCompletedCount != metricsData.StudiesTotalCount ? 
                "In progress" : "Complete";

            _lbResolvingSymbolsValue.Text = string.Format("{0} of {1}", 
                metricsData.SymbolsCompletedCount, 
                metricsData.SymbolsTotalCount);
            _lbRetrievingDataValue.Text = string.Format("{0} of {1}", 
                metricsData.CellsCompletedCount, 
                metricsData.CellsTotalCount);
        }

        /// <summary>
        /// Ties the bar's animation to visibility: showing the panel runs the bar and hiding it
        /// stops the bar. This happens before the base call raises VisibleChanged to listeners.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) {
            if (Visible) {
                _progressBar.Run();
            } else {
                _progressBar.Stop();
            }

            base.OnVisibleChanged(e);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            _lbCaption = new System.Windows.Forms.Label();
            _lbPreparingUpdtateValue = new System.Windows.Forms.Label();
            _lbResolvingSymbolsValue = new System.Windows.Forms.Label();
            _lbRetrievingDataValue = new System.Windows.Forms.Label();
            _lbRetrievingDataCaption = new System.Windows.Forms.Label();
            _lbResolvingSymbolsCaption = new System.Windows.Forms.Label();
            _lbPreparingUpdtateCaption = new System.Windows.Forms.Label();
            _progressBar = new QUAREVIA.Framework.UI.Controls.ProgressBar.ProgressBar();
            SuspendLayout();
            // 
            // _lbCaption
            // 
            _lbCaption.AutoSize = true;
            _lbCaption.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(204)));
            _lbCaption.Location = new System.Drawing.Point(8, 3);
            _lbCaption.Name = "_lbCaption";
            _lbCaption.Size = new System.Drawing.Size(58, 13);
            _lbCaption.TabIndex = 0;
            _lbCaption.Text = "Updating";
            // 
            // _lbPreparingUpdtateValue
            // 
            _lbPreparingUpdtateValue.AutoSize = true;
            _lbPreparingUpdtateValue.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbPreparingUpdtateValue.Location = new System.Drawing.Point(114, 20);
            _lbPreparingUpdtateValue.Name = "_lbPreparingUpdtateValue";
            _lbPreparingUpdtateValue.Size = new System.Drawing.Size(0, 13);
            _lbPreparingUpdtateValue.TabIndex = 1;
            // 
            // _lbResolvingSymbolsValue
            // 
            _lbResolvingSymbolsValue.AutoSize = true;
            _lbResolvingSymbolsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbResolvingSymbolsValue.Location = new System.Drawing.Point(114, 38);
            _lbResolvingSymbolsValue.Name = "_lbResolvingSymbolsValue";
            _lbResolvingSymbolsValue.Size = new System.Drawing.Size(0, 13);
            _lbResolvingSymbolsValue.TabIndex = 2;
            // 
            // _lbRetrievingDataValue
            // 
            _lbRetrievingDataValue.AutoSize = true;
            _lbRetrievingDataValue.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbRetrievingDataValue.Location = new System.Drawing.Point(114, 56);
            _lbRetrievingDataValue.Name = "_lbRetrievingDataValue";
            _lbRetrievingDataValue.Size = new System.Drawing.Size(0, 13);
            _lbRetrievingDataValue.TabIndex = 3;
            // 
            // _lbRetrievingDataCaption
            // 
            _lbRetrievingDataCaption.AutoSize = true;
            _lbRetrievingDataCaption.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbRetrievingDataCaption.Location = new System.Drawing.Point(7, 55);
            _lbRetrievingDataCaption.Name = "_lbRetrievingDataCaption";
            _lbRetrievingDataCaption.Size = new System.Drawing.Size(85, 13);
            _lbRetrievingDataCaption.TabIndex = 6;
            _lbRetrievingDataCaption.Text = "Retrieving data:";
            // 
            // _lbResolvingSymbolsCaption
            // 
            _lbResolvingSymbolsCaption.AutoSize = true;
            _lbResolvingSymbolsCaption.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbResolvingSymbolsCaption.Location = new System.Drawing.Point(7, 38);
            _lbResolvingSymbolsCaption.Name = "_lbResolvingSymbolsCaption";
            _lbResolvingSymbolsCaption.Size = new System.Drawing.Size(98, 13);
            _lbResolvingSymbolsCaption.TabIndex = 5;
            _lbResolvingSymbolsCaption.Text = "Resolving symbols:";
            // 
            // _lbPreparingUpdtateCaption
            // 
            _lbPreparingUpdtateCaption.AutoSize = true;
            _lbPreparingUpdtateCaption.Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            _lbPreparingUpdtateCaption.Location = new System.Drawing.Point(7, 20);
            _lbPreparingUpdtateCaption.Name = "_lbPreparingUpdtateCaption";
            _lbPreparingUpdtateCaption.Size = new System.Drawing.Size(94, 13);
            _lbPreparingUpdtateCaption.TabIndex = 4;
            _lbPreparingUpdtateCaption.Text = "Preparing update:";
            // 
            // _progressBar
            // 
            _progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _progressBar.Inertial = false;
            _progressBar.InertialTimeOut = 250;
            _progressBar.Interval = 150;
            _progressBar.Location = new System.Drawing.Point(65, 3);
            _progressBar.Name = "_progressBar";
            _progressBar.Perpetual = true;
            _progressBar.Size = new System.Drawing.Size(181, 13);
            _progressBar.TabIndex = 7;
            _progressBar.TabStop = false;
            _progressBar.TimeOut = 0;
            // 
            // InformationBox
            //             
            BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(186))))); 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(_progressBar);
            Controls.Add(_lbRetrievingDataCaption);
            Controls.Add(_lbResolvingSymbolsCaption);
            Controls.Add(_lbPreparingUpdtateCaption);
            Controls.Add(_lbRetrievingDataValue);
            Controls.Add(_lbResolvingSymbolsValue);
            Controls.Add(_lbPreparingUpdtateValue);
            Controls.Add(_lbCaption);
            Font = new System.Drawing.Font("Tahoma", 11.0f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(204)));
            Name = "InformationBox";
            Size = new System.Drawing.Size(251, 73);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
