/*
 * Hosts the symbol search control in a COM window and connects it to the surrounding application.
 * The constructor builds the control over a data source that the window owns. Either Initialize,
 * for a new window, or Deserialize, for a restored one, then creates the preference and enablement
 * managers, initializes the client, lays out the control and initializes it. Serialize writes the
 * layout through SymbolSearchAppArchive before the base state. User commands from the control
 * become requests to open views through an application object that is created on first use,
 * unlocked with a key from the host callback and released on disposal.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using AutomationLib;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Interop.Components;
    using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
    using QUAREVIA.Framework.UI.Branding;
    using QUAREVIA.Framework.UI.BrandingContract;
    using QUAREVIA.SymbolSearch.Client;
    using QUAREVIA.SymbolSearch.Client.Layout;
    using QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract;

    [ComponentVersion("3.0")]
    public class SymbolSearchWindowAx : WindowAx, ISymbolSearchWindowAx
    {
        private const string INHERITOR_NAME = "SymbolSearchWindowAx";

        /// <summary>
        /// Launch text starting with this prefix carries a search string; for example,
        /// "SearchToken=ES" searches for "ES".
        /// </summary>
        private const string SymbolSearchPrefix = "SearchToken=";

        /// <summary>
        /// Shared by all instances: raised by each constructor and lowered once per disposed
        /// window; it backs HasOpenWindows.
        /// </summary>
        private static int _openWindowCount;

        /// <summary>
        /// Guards creation of the application object on first use, which the async display helpers
        /// can reach.
        /// </summary>
        private readonly object _quareviaApplicationSyncRoot = new object();

        /// <summary>
        /// Added to _components in the constructor, so disposing the container disposes it.
        /// </summary>
        private readonly SymbolSearchOBVONIADataSource _dataSource = new SymbolSearchOBVONIADataSource();

        private bool _disposed;

        /// <summary>
        /// Set while Dispose runs, so a reentrant Dispose call returns early.
        /// </summary>
        private bool _disposing;

        private readonly Container _components = new Container();

        private SymbolSearchControl _control;

        /// <summary>
        /// Created on first use by getQUAREVIAApplication and fully released in Dispose.
        /// </summary>
        private ICQGApplication _quareviaApplication;

        /// <summary>
        /// Comes from the host callback and unlocks the application object, so
        /// SetSymbolSearchViewCallback must run before any view is displayed.
        /// </summary>
        private string _quareviaApplicationKey;

        /// <summary>
        /// Ensures OnHandleDestroyed saves the layout only once.
        /// </summary>
        private bool _handleDestroyed;

        private SymbolSearchWindowAxComponents _symbolSearchComponents;

        public SymbolSearchWindowAx()
        {
            // The shared branding helper is set up by whichever window first finds it
            // uninitialized.
            if (!BrandingHelper.Instance.Initialized)
            {
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            }

            _openWindowCount++;
            // Adding the data source to the container ties its disposal to the window's.
            _components.Add(_dataSource);

            this.initializeHostControl();
        }

        /// <summary>
        /// Gets type sting which uniquely identifies the inherited class.
        /// </summary>
        protected override string InheritorName
        {
            get { return INHERITOR_NAME; }
        }

        /// <summary>
        /// Gets the initial control size.
        /// </summary>
        /// <returns>Returns the initial control size.</returns>
        protected override Size DefaultSize
        {
            // The default size is derived from the preferences file path reported by the data
            // source.
            get { return LayoutManager.GetDefaultControlSize(this._dataSource.GetPreferencesFilePath()); }
        }

        /// <summary>
        /// On Init, pass symbol search view callback.
        /// </summary>
        /// <param name="target">The ISymbolSearchWindowAxCallback implementation.</param>
        public void SetSymbolSearchViewCallback(ISymbolSearchWindowAxCallback target)
        {
            target.VerifyArgumentNotNull("target");

            // The key is captured here and used later when the application object is created and
            // unlocked.
            this._quareviaApplicationKey = target.GetQUAREVIAApplicationKey();
            this._dataSource.SetCallback(target);
        }

        /// <summary>
        /// Resets the symbol search view callback.
        /// </summary>
        public void ResetSymbolSearchViewCallback()
        {
            Log.Debug("[{0}] ResetSymbolSearchViewCallback", this.InheritorName);
            this._dataSource.ResetCallback();
        }

        public void Print(
            string printerName,
            int orientation,
            int paperSize,
            int copies,
            int quality,
            int color)
        {
            // Printer parameters pass unchanged into SimplePrintSettings; ShowPrintPreview does
            // the same.
            this._control.Print(new SimplePrintSettings(printerName, orientation, paperSize, copies, quality, color));
        }

        public void ShowPrintPreview(
            string printerName,
            int orientation,
            int paperSize,
            int copies,
            int quality,
            int color)
        {
            this._control.ShowPrintPreview(new SimplePrintSettings(printerName, orientation, paperSize, copies, quality, color));
        }

        /// <summary>
        /// Initialize component host.
        /// </summary>
        private void initializeHostControl()
        {
            // Layout is suspended while the control is configured and added, then done once by
            // ResumeLayout.
            this.SuspendLayout();

            this._control = new SymbolSearchControl(this._dataSource);
            this._control.Name = "_control";
            this._control.Location = new System.Drawing.Point(0, 0);
            this._control.Dock = DockStyle.Fill;
            this._control.TabIndex = 0;
            // This 520 by 360 minimum also becomes the window's minimum through ChangeMinMaxSize
            // below.
            this._control.MinimumSize = new System.Drawing.Size(520, 360);
            this._control.UserCommand += this.controlUserCommand;
            this._control.TitleChanged += this.titleChanged;
            
            Size maximumSize = new Size(1073741823, 1073741823);
            Size minimumSize = this._control.MinimumSize;
            this.ChangeMinMaxSize(minimumSize, maximumSize);

            this.Controls.Add(this._control);

            this.ResumeLayout(true);
        }

        private void controlUserCommand(object sender, SymbolListUserCommandEventArgs e)
        {
            Log.Debug("Processing user command [ {0} ].", e);
            // Exceptions from handling a command are logged, not raised into the control's event.
            MethodUtil.TryInvokeAndLogOnError(
                () => this.processUserCommand(e),
                "Failed to process user command '{0}'.",
                e);
        }

        private void titleChanged(object sender, TitleChangedEventArgs e)
        {
            this.ChangeTitle(e.ShortTitle, e.FullTitle);
        }

        private void processUserCommand(SymbolListUserCommandEventArgs e)
        {
            switch (e.Command)
            {
                case SymbolListCommand.DisplayChart:
                    {
                        this.displayViewInZallaBexAsync(DocType.dtIntradayHistoricalChartView, e.QuareviaFullSymbolName);
                        break;
                    }

                case SymbolListCommand.DisplayCSpec:
                    {
                        this.displayViewInZallaBexAsync(DocType.dtTabularIntradayHistoricalView, e.QuareviaFullSymbolName);
                        break;
                    }

                case SymbolListCommand.DisplayTS:
                    {
                        this.displayViewInZallaBexAsync(DocType.dtTabularTimeAndSales, e.QuareviaFullSymbolName);
                        break;
                    }

                case SymbolListCommand.DisplaySpreadPyramid:
                    {
                        this.displayViewInZallaBexAsync(DocType.dtSpreadMatrix, e.QuareviaFullSymbolName);
                        break;
                    }

                case SymbolListCommand.PreferredActionOnDblClickOnSymbol:
                    {
                        // An enabled exchange opens the preferred view for the symbol; otherwise
                        // the host shows an alert naming the exchange. A null flag throws here,
                        // and the error is then logged by the caller.
                        if (e.IsExchangeEnabled.Value)
                        {
                            this.displayViewForDoubleClickOnSymbolInZallaBexAsync(e.QuareviaFullSymbolName);
                        }
                        else
                        {
                            this._dataSource.ShowNotEnabledForExchangeDesktopAlert(e.ExchangeName);
                        }

                        break;
                    }

                default:
                    {
                        Log.Warn("Unsupported user command: '{0}'", e.Command);

                        break;
                    }
            }
        }

        private ICQGApplication getQUAREVIAApplication()
        {
            lock (this._quareviaApplicationSyncRoot)
            {
                // The object is created once under the lock and cached. It is unlocked with the
                // key held at creation time, so a key set later does not reach an existing
                // instance.
                if (this._quareviaApplication == null)
                {
                    this._quareviaApplication = new QUAREVIAApplicationClass();
                    this._quareviaApplication.UnlockObject(this._quareviaApplicationKey);
                }
            }

            return this._quareviaApplication;
        }

        private void displayViewForDoubleClickOnSymbolInZallaBexAsync(string quareviaFullSymbolName)
        {
            MethodUtil.TryInvokeAsyncAndLogOnError(
                () => this.displayViewInZallaBexOnDoubleClick(quareviaFullSymbolName),
                "Failed display view for double click on symbol in ZALLABEX. quareviaFullSymbolName = '{0}'.",
                quareviaFullSymbolName);
        }

        private void displayViewInZallaBexOnDoubleClick(string quareviaFullSymbolName)
        {
            var quareviaView = this.getQUAREVIAApplication()
                              .ActivateOrCreateViewOnDoubleClick(quareviaFullSymbolName) as ICQGView;

            if (quareviaView != null)
            {
                // The view reference is needed only for the activation call, so it is released at
                // once; results that are not ICQGView are not released.
                Marshal.FinalReleaseComObject(quareviaView);
            }
        }

        private void displayViewInZallaBexAsync(DocType viewId, string quareviaFullSymbolName)
        {
            MethodUtil.TryInvokeAsyncAndLogOnError(
                () => this.displayViewInZallaBex(viewId, quareviaFullSymbolName),
                "Failed display view in ZALLABEX. viewId = '{0}', quareviaFullSymbolName = '{1}'.",
                viewId,
                quareviaFullSymbolName);
        }

        private void displayViewInZallaBex(DocType viewId, string quareviaFullSymbolName)
        {
            var quareviaView = this.getQUAREVIAApplication()
                              .ActivateOrAddNewView(viewId, quareviaFullSymbolName) as ICQGView;

            if (quareviaView != null)
            {
                Marshal.FinalReleaseComObject(quareviaView);
            }
        }

        /// <summary>
        /// The managers are created first, so the data source can answer color and enablement
        /// queries when the control initializes.
        /// </summary>
        protected override void Initialize(ILaunchInfoAx launchInfoAx)
        {
            createAndSetSymbolSearchComponents();

            ClientBiz.Default.EnsureInitialized(ComponentManagerAx.ComponentManagerInstance);

            this._control.InitializeLayout();
            this._control.Initialize();

            base.Initialize(launchInfoAx);
        }

        protected override void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            // Launch text without the prefix is ignored.
            if (launchInfoAx.Text.StartsWith(SymbolSearchPrefix))
            {
                this._control.Search(launchInfoAx.Text.Substring(SymbolSearchPrefix.Length));
            }
        }

        protected override void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[SymbolSearchWindowAx.FillLaunchInfo] Start.");

            // Base values are filled first; a non-empty selection then replaces the proposed
            // symbol and text, and an empty one leaves them.
            base.FillLaunchInfo(launchInfoAx);

            try
            {
                var selected = this._control.SelectedQuareviaSymbolName;
                if (!string.IsNullOrEmpty(selected))
                {
                    launchInfoAx.ProposedSymbol = selected;
                    launchInfoAx.Text = selected;
                }
            }
            catch (COMException e)
            {
                Log.Error(e, "[SymbolSearchWindowAx.FillLaunchInfo] {0}", "Failed to fill launch info.");

                // COM failures are logged and rethrown as ApplicationException, with the original
                // exception kept as the inner exception.
                throw new ApplicationException("Failed to fill launch info.", e);
            }

            Log.Info("[SymbolSearchWindowAx.FillLaunchInfo] Finish. LaunchInfo: {0}.", LaunchInfoAxUtility.LaunchInfoAxToString(launchInfoAx));
        }

        protected override void Deserialize(IBitReader reader)
        {
            // Same setup as Initialize, except that the layout comes from the archive.
            createAndSetSymbolSearchComponents();

            reader.VerifyArgumentNotNull("reader");

            ClientBiz.Default.EnsureInitialized(ComponentManagerAx.ComponentManagerInstance);

            var appArchive = new SymbolSearchAppArchive();

            // The archive is read before base.Deserialize, matching Serialize, which writes it
            // before base.Serialize.
            appArchive.Deserialize(reader);

            // An unreadable or old archive leaves SearchControlLayout at its default, and the
            // control is laid out from that.
            this._control.InitializeLayout(appArchive.SearchControlLayout);
            this._control.Initialize();

            base.Deserialize(reader);
        }

        protected override void Serialize(IBitWriter writer)
        {
            writer.VerifyArgumentNotNull("writer");

            // The layout record is written first, the order Deserialize expects.
            new SymbolSearchAppArchive
            {
                SearchControlLayout = this._control.GetLayoutAsString()
            }.Serialize(writer);

            base.Serialize(writer);
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated or reentrant calls return here, so the open-window count drops only once
            // per window.
            if (this._disposed || this._disposing)
            {
                return;
            }

            Log.Debug("[{0}] Dispose started", this.InheritorName);

            try
            {
                this._disposing = true;
                _openWindowCount--;

                if (disposing)
                {
                    // Disposing the container disposes the data source, which drops the callback
                    // and unsubscribes the managers.
                    this._components.Dispose();

                    if (this._quareviaApplication != null)
                    {
                        // The COM reference count is released completely, so the window no longer
                        // holds the application object.
                        Marshal.FinalReleaseComObject(this._quareviaApplication);
                        this._quareviaApplication = null;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
                this._disposing = false;

                Log.Debug("[{0}] Dispose finished", this.InheritorName);
            }

            this._disposed = true;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The layout is saved and the cache flushed only on the first handle destruction.
            if (this._handleDestroyed)
            {
                return;
            }

            this._handleDestroyed = true;

            if (this._control != null)
            {
                this._control.SaveLayout();
                this._control.FlushCategoryCache();
            }

            base.OnHandleDestroyed(e);
        }

        public static bool HasOpenWindows
        {
            // True while any constructed window has not yet been disposed.
            get { return _openWindowCount > 0; }
        }

        internal SymbolSearchControl SymbolSearchControl
        {
            get { return this._control; }
        }

        /// <summary>
        /// Each call creates new components and managers and hands them to the data source; both
        /// Initialize and Deserialize call it.
        /// </summary>
        private void createAndSetSymbolSearchComponents()
        {
            this._symbolSearchComponents
                = ComponentManagerAx.ComponentManagerInstance.CreateObject<SymbolSearchWindowAxComponents>(
                    new object[] { });
            this._dataSource.SetSymbolSearchPreferencesManager(
                new SymbolSearchPreferencesManager(this._symbolSearchComponents.PreferenceManager));
            this._dataSource.SetSymbolSearchEnablementManager(
                new SymbolSearchEnablementManager(this._symbolSearchComponents.EnablementManager));
        }
    }
}
