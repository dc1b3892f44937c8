/*
 * A borderless, taskbar-less window hosts the splash control, centred on the primary screen's
 * working area, with a drop shadow on newer Windows versions. On load it builds the parts the
 * splash controller needs and ties them together: a message proxy and processor, a filter manager,
 * a model with its cache, and a watcher on the parent process. Closing the form stops the
 * processor and the watcher. Escape and Alt+F4 only hide the window.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using QUAREVIA.News.System.SplashScreen.Client.Supervisor;
using QUAREVIA.News.System.SplashScreen.Client.Controller;
using QUAREVIA.News.System.SplashScreen.Client.Model;
using QUAREVIA.News.System.SplashScreen.Client.FilterManager;
using QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor;
using QUAREVIA.News.System.SplashScreen.ClientContract.FilterManager;

namespace QUAREVIA.Application.Client.SplashScreen
{
    public sealed partial class SplashScreenForm : Form
    {
        #region Private Members
        private readonly Process _parentProcess;
        private SupervisorMessageProcessor _splashSupervisor;
        private ISupervisorWatcher _supervisorWatcher;
        private SplashController _splashController;
        #endregion

        #region Constructor
        public SplashScreenForm(Process parentProcess)
        {
            _parentProcess = parentProcess;
            Icon = QUAREVIA.Framework.UI.BrandingContract.BrandingHelper.Instance.Icon;
            // Setting the start position has to come after InitializeComponent, because centring
            // reads Width and Height, which the designer sets to 650x425.
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint
                          | ControlStyles.AllPaintingInWmPaint,
                          true);
            setStartPosition();
        }
        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // CS_DROPSHADOW is added only when the OS version is 5.1 or higher; older versions
                // keep the base class style.
                if (Environment.OSVersion.Version.Major > 5 ||
                   (Environment.OSVersion.Version.Major == 5 &&
                    Environment.OSVersion.Version.Minor >= 1))
                {
                    cp.ClassStyle |= 0x00020000; //CS_DROPSHADOW
                }
                return cp;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so the form is hidden rather than closed,
            // and OnFormClosed does not run.
            if (keyData == (Keys.F4 | Keys.Alt) || keyData == Keys.Escape)
            {
                Hide();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Everything here is created in OnLoad, not in the constructor, so the
            // designer-created _splashControl and the form itself already exist when they are
            // passed to the proxy and the controller.
            var supervisorMessageProxy = new SupervisorMessageProxy(this, _parentProcess);

            _splashSupervisor = new SupervisorMessageProcessor();

            var splashModelCache = new SplashModelCache();
            var filterManagerConfig = new string[] { "",
                                                     "CURRENCY",
                                                     "ENERGY",
                                                     "FINANCIAL",
                                                     "COMMENTS",
                                                     "METALS",
                                                     "TECHNICAL"};
            IFilterManager filterManager = new FilterManager(filterManagerConfig);
            var splashModel = new SplashModel("1 3 4 5 6 7", filterManager, splashModelCache);

            _supervisorWatcher = new SupervisorWatcher(_parentProcess);
            // The processor is started with the proxy before the controller receives it. The
            // watcher is started last, after the controller has been given it.
            _splashSupervisor.Start(supervisorMessageProxy);
            _splashController = new SplashController(_splashSupervisor, _splashControl, splashModel, _supervisorWatcher, this);
            _supervisorWatcher.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // These fields are assigned in OnLoad, so this cleanup relies on the form having
            // loaded before it closes.
            _splashSupervisor.Stop();
            _supervisorWatcher.Stop();
            base.OnFormClosed(e);
        }

        private void setStartPosition()
        {
            // For example, a 1920x1040 working area at (0,0) and a 650x425 form give x = 960 - 325
            // = 635 and y = 520 - 212 = 308, using integer division. The working area's Left and
            // Top offsets are then added.
            var yPostion = Screen.PrimaryScreen.WorkingArea.Height / 2 - Height / 2;
            var xPostion = Screen.PrimaryScreen.WorkingArea.Width / 2 - Width / 2;
            Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Left + xPostion, Screen.PrimaryScreen.WorkingArea.Top + yPostion);
        }
    }
}
