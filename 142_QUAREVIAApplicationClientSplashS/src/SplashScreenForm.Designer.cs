namespace QUAREVIA.Application.Client.SplashScreen
{
    partial class SplashScreenForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreenForm));
            this._splashControl = new QUAREVIA.News.System.SplashScreen.UI.Controls.Controls.SplashScreenControl();
            this.SuspendLayout();
            // 
            // _splashControl
            // 
            this._splashControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splashControl.Location = new System.Drawing.Point(0, 0);
            this._splashControl.Name = "_splashControl";
            this._splashControl.Size = new System.Drawing.Size(650, 425);
            this._splashControl.TabIndex = 1;
            // 
            // SplashScreenForm
            // 
            this.ClientSize = new System.Drawing.Size(650, 425);
            this.Controls.Add(this._splashControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreenForm";       
            this.DoubleBuffered  = true;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
        }
        #endregion

        private QUAREVIA.News.System.SplashScreen.UI.Controls.Controls.SplashScreenControl _splashControl;
    }
}
