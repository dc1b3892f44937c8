// Stand-in for AutomationLib, the host application's automation type library (studies, charts, views;
// a COM type library of the native host). The application object, its views, dialogs and the alert manager.
namespace AutomationLib
{
    /// <summary>The host application: launches and activates its views.</summary>
    public interface ICQGApplication
    {
        /// <summary>Unlocks the object for the caller holding the key.</summary>
        void UnlockObject(string key);
        DocType DoubleClickViewType { get; }
        DocType PreferredTRIViewType { get; }
        /// <summary>Adds a view of the type (an int of <see cref="DocType"/>); returns the view.</summary>
        object AddNewView(int viewType, int showCommand);
        /// <summary>Activates a view of the type on the symbol, or adds one; returns the view.</summary>
        object ActivateOrAddNewView(DocType viewType, string symbol);
        /// <summary>Activates or creates the view a double click on the symbol opens; returns the view.</summary>
        object ActivateOrCreateViewOnDoubleClick(string symbol);
        /// <summary>Launches a view linked to a source document; returns the view.</summary>
        object LaunchView(long sourceDocumentId, DocType viewType, int command);
        void LaunchPreferredTRIView(long sourceDocumentId);
        void LaunchHelp(int helpId);
        void LaunchSavePageAsDialog();
        /// <summary>Window handle to own a dialog of the given kind.</summary>
        void GetDefaultDlgParent(int dialogKind, out int windowHandle);
    }

    /// <summary>
    /// The host's coclass of <see cref="ICQGApplication"/>, a plain class here (no COM). Creating it
    /// reaches the running host's application object, as COM does: the host registers that object
    /// with <see cref="RegisterRunningApplication"/>, and each call goes to it. Without a running
    /// host there are no views to show: every launch returns null, as the host does when it
    /// launches nothing.
    /// </summary>
    public class QUAREVIAApplicationClass : ICQGApplication
    {
        private static ICQGApplication _runningApplication;

        private readonly ICQGApplication _application = _runningApplication;

        /// <summary>Registers (or, with null, removes) the running host's application object.</summary>
        public static void RegisterRunningApplication(ICQGApplication application)
        {
            _runningApplication = application;
        }

        public void UnlockObject(string key) { if (_application != null) _application.UnlockObject(key); }
        public DocType DoubleClickViewType => _application != null ? _application.DoubleClickViewType : DocType.testTRI;
        public DocType PreferredTRIViewType => _application != null ? _application.PreferredTRIViewType : DocType.quareviaDocTypeChart;
        public object AddNewView(int viewType, int showCommand) => _application != null ? _application.AddNewView(viewType, showCommand) : null;
        public object ActivateOrAddNewView(DocType viewType, string symbol) => _application != null ? _application.ActivateOrAddNewView(viewType, symbol) : null;
        public object ActivateOrCreateViewOnDoubleClick(string symbol) => _application != null ? _application.ActivateOrCreateViewOnDoubleClick(symbol) : null;
        public object LaunchView(long sourceDocumentId, DocType viewType, int command) => _application != null ? _application.LaunchView(sourceDocumentId, viewType, command) : null;
        public void LaunchPreferredTRIView(long sourceDocumentId) { if (_application != null) _application.LaunchPreferredTRIView(sourceDocumentId); }
        public void LaunchHelp(int helpId) { if (_application != null) _application.LaunchHelp(helpId); }
        public void LaunchSavePageAsDialog() { if (_application != null) _application.LaunchSavePageAsDialog(); }
        public void GetDefaultDlgParent(int dialogKind, out int windowHandle)
        {
            if (_application != null)
                _application.GetDefaultDlgParent(dialogKind, out windowHandle);
            else
                windowHandle = 0;
        }
    }

    /// <summary>A view of the host.</summary>
    public interface ICQGView
    {
    }

    /// <summary>Chart view.</summary>
    public interface ICQGChart : ICQGView
    {
        void SetStudyManager(ICQGStudyManager studyManager, int useGlobalRecalculationMode);
    }

    /// <summary>Order info view.</summary>
    public interface ICQGOrderInfoView : ICQGView
    {
        void SetupOrderInfo(int gatewayAccountId, string gatewayOrderId);
    }

    /// <summary>Colours of a detailed DOM view, as 0x00BBGGRR values; implemented by the client.</summary>
    public interface ICQGDetailedDOMViewColorSettings
    {
        uint GetColor(EDetailedDomColors colorName);
        void SetColor(EDetailedDomColors colorName, uint color);
    }

    /// <summary>Detailed DOM view. Its booleans are ints (non-zero is true).</summary>
    public interface ICQGDetailedDOMView : ICQGView
    {
        int IsVerticalLayout();
        int IsInPage();
        int GetHeightForVerticalLayout();
        int GetWidthForHorizontalLayout();
        void GetWindowRect(out int x, out int y, out int cx, out int cy);
        void SetAccount(int gatewayAccountId, string subAccount);
        void SetColorSettings(ICQGDetailedDOMViewColorSettings colorSettings);
        void SetPrice(double price);
        void SetSymbol(string symbol);
        void Close();
        /// <summary>Sets or (with null) clears the handler of the view's events.</summary>
        void SetEventsHandler(ICQGObjectEvents handler);
    }

    /// <summary>Called when the user applies a dialog; implemented by the client.</summary>
    public interface ICQGDialogApplyHandler
    {
        void OnApply();
    }

    /// <summary>Dialog that adds a study on top of another.</summary>
    public interface ICQGAddStudyDialog
    {
        /// <returns>Non-zero when the user confirmed.</returns>
        int Show(ICQGStudyManager studyManager, long baseStudyInstanceId, string curveName, ICQGDialogApplyHandler applyHandler);
        /// <summary>The study added by the last <see cref="Show"/>, or null.</summary>
        ICQGStudy AddedStudy { get; }
    }

    /// <summary>Dialog that removes studies.</summary>
    public interface ICQGRemoveStudyDialog
    {
        int GetDisplayedStudiesCount(ICQGStudyManager studyManager);
        void Show(ICQGStudyManager studyManager, ICQGDialogApplyHandler applyHandler);
    }

    /// <summary>Dialog that modifies one study or all of them.</summary>
    public interface IQUAREVIAModifyStudyDialog
    {
        int ShowForAllStudies(ICQGStudyManager studyManager, ICQGDialogApplyHandler applyHandler);
        int ShowForStudy(ICQGStudyManager studyManager, long studyInstanceId, ICQGDialogApplyHandler applyHandler);
    }

    /// <summary>Dialog that modifies the conditions of a curve.</summary>
    public interface IQUAREVIAConditionDialog
    {
        void Show(ICQGCurve curve, ICQGDialogApplyHandler applyHandler);
    }

    /// <summary>Dialog that modifies a chart (its root study and bar build specification).</summary>
    public interface IQUAREVIAChartModifyDialog
    {
        void LaunchForIMon(ICQGStudy study, ICQGBarBuildSpec barBuildSpec, int showForModify,
            int isGlobalRecalculationModeUsed, ICQGDialogApplyHandler applyHandler);
        void LaunchForPMonColumn(ICQGStudy study, ICQGBarBuildSpec barBuildSpec, int showForModify,
            int isGlobalRecalculationModeUsed, ICQGDialogApplyHandler applyHandler);
        void LaunchForPMonRow(string symbol, ICQGBarBuildSpec barBuildSpec, ICQGDialogApplyHandler applyHandler);
        /// <summary>The applied <see cref="ICQGStudy"/>.</summary>
        object NewStudy { get; }
        /// <summary>The applied <see cref="ICQGBarBuildSpec"/>.</summary>
        object NewBarBuildSpec { get; }
        int IsGlobalRecalculationModeUsed();
    }

    /// <summary>Dialog that edits a formula.</summary>
    public interface IQUAREVIAFormulaDialog
    {
        void Show(string formula);
    }

    /// <summary>Picker of a MarkIt shape, shown at a screen point.</summary>
    public interface ICQGMarkItShapePicker
    {
        /// <returns>The picked shape index.</returns>
        int Show(int shapeIndex, int x, int y);
    }

    /// <summary>Draws MarkIt shapes into a device context.</summary>
    public interface ICQGMarkItShapeDrawer
    {
        void DrawShape(int hdc, int shapeIndex, uint color, int x, int y, int cx, int cy);
        int GetShape(int shapeIndex);
    }

    /// <summary>Alerts of the host and their limits.</summary>
    public interface IQUAREVIAAlertManager
    {
        int PriceAlertsLimit { get; }
        int PriceAlertsCount { get; }
        int StudyAlertsLimit { get; }
        int StudyAlertsCount { get; }
        int ConditionAlertsLimit { get; }
        int ConditionAlertsCount { get; }
        void AddDefaultPriceAlert(string symbol, int isActive);
        void AddPriceAlert(ICQGStudy rootStudy, int isActive);
        void AddStudyAlert(ICQGCurve curve, int outputIndex, int isActive);
        void AddConditionAlert(ICQGConditionInstance condition, ICQGBarBuildSpec barBuildSpec, int isActive);
    }
}
