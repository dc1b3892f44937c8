using System;
using System.Runtime.InteropServices;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility
{
    /// <summary>
    /// QUAREVIA.Market.UI.StudyEngine assembly allows to launch and work with related Indicator Chart views.
    /// </summary>
    public sealed class IcViewLauncher
    {
        #region public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="IcViewLauncher"/> class.
        /// </summary>
        /// <param name="studyFactory">Factory to create a study.</param>
        /// <param name="aoObjectsFactory">AO Service object factory.</param>
        public IcViewLauncher(IStudyFactory studyFactory, IAoObjectsFactory aoObjectsFactory)
        {
            _studyFactory = studyFactory.EnsureArgumentNotNull("studyFactory");
            _aoObjectsFactory = aoObjectsFactory.EnsureArgumentNotNull("aoObjectsFactory");
        }

        /// <summary>
        /// Launch a new empty chart view.
        /// </summary>
        /// <param name="studyManager">Study manager allows to create multiple studies.</param>
        /// <param name="useGlobalRecalculationMode">If useGlobalRecalculationMode is false, 
        /// each study will be always silently calculated. When chart view is activated an FFLD rule
        /// will be calculated in a background thread, charts will be silently updated with new data,
        /// when calculation is finished. It minimizes UI freezes in case of heavy studies. If
        /// useGlobalRecalculationMode is true, the behavior will probably need to be optimized for
        /// heavy studies. When switching a study in the Switch Study dialog, if the chart is
        /// considered to be complex, then the following dialog will be invoked: "This indicator
        /// chart appears to be large and complex and may momentarily freeze the desktop while it
        /// is recalculated." The chart view will be activated, only when calculation is complete.
        /// So, application UI will be blocked during calculation.</param>
        public void LaunchChartView(IStudyManager studyManager, bool useGlobalRecalculationMode)
        {
            Log.Info("[IcViewLauncher.LaunchChartView(IStudyManager)] : Launching chart.");

            // A clone is launched and the caller's manager is left untouched. The private overload
            // disposes the study manager it receives, so here it disposes the clone rather than
            // the caller's instance.
            launchChartView(studyManager.Clone(), true, useGlobalRecalculationMode);

            Log.Debug("[IcViewLauncher.LaunchChartView(IStudyManager)] : Chart launched.");
        }

        /// <summary>
        /// Launch a new chart view, built on a given study.
        /// </summary>
        /// <param name="studyManager">Study manager allows to create multiple studies.</param>
        /// <param name="studyToShowTag">Study tag to shown. If tag is null, then first top study
        /// will be shown.</param>
        /// <param name="useGlobalRecalculationMode">If useGlobalRecalculationMode is false, 
        /// each study will be always silently calculated. When chart view is activated an FFLD rule
        /// will be calculated in a background thread, charts will be silently updated with new data,
        /// when calculation is finished. It minimizes UI freezes in case of heavy studies. If
        /// useGlobalRecalculationMode is true, the behavior will probably need to be optimized for
        /// heavy studies. When switching a study in the Switch Study dialog, if the chart is
        /// considered to be complex, then the following dialog will be invoked: "This indicator
        /// chart appears to be large and complex and may momentarily freeze the desktop while it
        /// is recalculated."  The chart view will be activated, only when calculation is complete.
        /// So, application UI will be blocked during calculation.</param>
        public void LaunchChartView(IStudyManager studyManager, object studyToShowTag, bool useGlobalRecalculationMode)
        {
            Log.Info("[IcViewLauncher.LaunchChartView(IStudyManager, IStudy)] : Launching chart.");

            launchChartView(studyManager, studyToShowTag, true, useGlobalRecalculationMode);

            Log.Debug("[IcViewLauncher.LaunchChartView(IStudyManager, IStudy)] : Chart launched.");
        }

        /// <summary>
        /// Activates or launches new indicator chart view depending of current double-click profile.
        /// </summary>
        /// <param name="zallaBexDocumentId">QUAREVIA IC document id.</param>
        /// <param name="symbol">Symbol to launch.</param>       
        /// <param name="studyManager">Study manager allows to create multiple studies.</param>
        /// <param name="studyToShowTag">Study tag to shown. If tag is null, then first top study
        /// will be shown.</param>
        /// <param name="useGlobalRecalculationMode">If useGlobalRecalculationMode is false, 
        /// each study will be always silently calculated. When chart view is activated an FFLD rule
        /// will be calculated in a background thread, charts will be silently updated with new data,
        /// when calculation is finished. It minimizes UI freezes in case of heavy studies. If
        /// useGlobalRecalculationMode is true, the behavior will probably need to be optimized for
        /// heavy studies. When switching a study in the Switch Study dialog, if the chart is
        /// considered to be complex, then the following dialog will be invoked: "This indicator
        /// chart appears to be large and complex and may momentarily freeze the desktop while it
        /// is recalculated." The chart view will be activated, only when calculation is complete.
        /// So, application UI will be blocked during calculation.</param>
        public void ActivateOrLaunchNewDoubleClickView(long zallaBexDocumentId, string symbol,
            IStudyManager studyManager, object studyToShowTag, bool useGlobalRecalculationMode)
        {
            symbol.VerifyArgumentNotNullOrEmpty("symbol");
            Log.Info("[IcViewLauncher.ActivateOrLaunchNewDoubleClickView] : Launching view.");

            try
            {
                // A new chart is set up only when a manager and a study tag are both given and the
                // double-click profile is the chart type. Otherwise the application's own
                // double-click activation decides what opens.
                if (needToLaunchAndSetupChartView(studyManager, studyToShowTag))
                {
                    launchChartView(studyManager, studyToShowTag, false, useGlobalRecalculationMode);
                }
                else
                {
                    activateOrCreateViewOnDoubleClick(zallaBexDocumentId, symbol);
                }
            }
            catch (COMException ex)
            {
                var message = String.Format(
                    @"[IcViewLauncher.ActivateOrLaunchNewDoubleClickView] Failed to launch view for {0}.", symbol);

                Log.Error(ex, message);
                // Verify(false) is used to report the failure after logging. The "View launched"
                // debug line is still written if Verify returns.
                QUAREVIAUtils.Verify(false, message);
            }

            Log.Debug("[IcViewLauncher.ActivateOrLaunchNewDoubleClickView] : View launched.");
        }

        #endregion

        #region readonly fields

        private const Int32 SHOW_VISIBLE = 1;

        private readonly IStudyFactory _studyFactory;
        private readonly IAoObjectsFactory _aoObjectsFactory;

        #endregion

        #region private properties

        private DocType doubleClickViewType
        {
            get { return _aoObjectsFactory.GetQuareviaApplication().DoubleClickViewType; }
        }

        private DocType preferredTRIViewType
        {
            get { return _aoObjectsFactory.GetQuareviaApplication().PreferredTRIViewType; }
        }
        #endregion

        #region private methods

        private void launchChartView(IStudyManager studyManager, object studyToShowTag, bool toOpenNewView,
            bool useGlobalRecalculationMode)
        {
            studyManager.VerifyArgumentNotNull("studyManager");

            IStudyManager chartStudyManager;
            // If the tag finds a study, the chart is built from that study's path using the same
            // bar build spec. Otherwise the chart is built from the whole chart specification and
            // symbol.
            IStudy study = studyManager.GetStudyByTag(studyToShowTag);

            if (study != null)
            {
                StudyManager quareviaStudyManager = studyManager.Cast<IStudyManager, StudyManager>();
                Study quareviaStudy = study.Cast<IStudy, Study>();
                ICQGBarBuildSpec barBuildSpec = (ICQGBarBuildSpec)quareviaStudyManager.HostedQuareviaStudyManager.BarBuildSpec;
                chartStudyManager = _studyFactory.CreateStudyManagerFromPath(quareviaStudy.HostedQuareviaStudy,
                    barBuildSpec);
            }
            else
            {
                chartStudyManager = _studyFactory.CreateStudyManager(studyManager.BuildChartSpecification(),
                    studyManager.Symbol, null);
            }

            // The manager created here is disposed by the overload after the view has been set up.
            launchChartView(chartStudyManager, toOpenNewView, useGlobalRecalculationMode);
        }

        private void launchChartView(IStudyManager studyManager, bool toOpenNewView, bool useGlobalRecalculationMode)
        {
            ICQGStudyManager quareviaChartStudyManager = studyManager.Cast<IStudyManager, StudyManager>().HostedQuareviaStudyManager;

            ICQGChart chartView;
            if (toOpenNewView)
            {
                // An existing view is activated with an empty symbol, so no particular symbol is
                // requested.
                chartView = (ICQGChart)launchQuareviaView(DocType.testTRI);
            }
            else
            {
                chartView = (ICQGChart)activateOrLaunchNewQuareviaView(DocType.testTRI, string.Empty);
            }

            // A null view can reach here if the launch failed and Verify returned. setupChartView
            // then fails with a NullReferenceException, which is not a COMException and so is not
            // caught.
            setupChartView(chartView, quareviaChartStudyManager, useGlobalRecalculationMode);

            // The .NET wrapper is disposed only after SetStudyManager has handed the COM manager
            // to the view. If setup throws, it is not disposed.
            studyManager.Dispose();
        }

        /// <returns>New view object.</returns>
        private object launchQuareviaView(DocType viewType)
        {
            try
            {
                return _aoObjectsFactory.GetQuareviaApplication().AddNewView((int)viewType, SHOW_VISIBLE);
            }
            catch (COMException ex)
            {
                var message = String.Format(
                    @"[IcViewLauncher.launchQuareviaView] Failed to launch view with type {0}.", viewType);

                Log.Error(ex, message);
                QUAREVIAUtils.Verify(false, message);
            }

            // This is reached only when the COM call threw and Verify returned, so callers must
            // allow for null.
            return null;
        }

        /// <returns>New or activated view object.</returns>
        private object activateOrLaunchNewQuareviaView(DocType viewType, string symbol)
        {
            try
            {
                return _aoObjectsFactory.GetQuareviaApplication().ActivateOrAddNewView(viewType, symbol);
            }
            catch (COMException ex)
            {
                var message = String.Format(
                    @"[IcViewLauncher.activateOrAddNewQuareviaView] Failed to launch view with type {0}.", viewType);

                Log.Error(ex, message);
                QUAREVIAUtils.Verify(false, message);
            }

            return null;
        }

        private void activateOrCreateViewOnDoubleClick(long zallaBexDocumentId, string symbol)
        {
            // The property is read from the application on each access, so the two comparisons may
            // see different values. If the type is the chart type, the view is activated by
            // symbol; if it is the preferred type, the document id is used.
            if (doubleClickViewType == DocType.testTRI)
            {
                _aoObjectsFactory.GetQuareviaApplication().ActivateOrCreateViewOnDoubleClick(symbol);
            }
            else if (doubleClickViewType == preferredTRIViewType)
            {
                _aoObjectsFactory.GetQuareviaApplication().LaunchPreferredTRIView(zallaBexDocumentId);
            }
            else
            {
                Log.Error("[IcViewLauncher.activateOrCreateViewOnDoubleClick] Invalid document type to launch.");
            }
        }

        private bool needToLaunchAndSetupChartView(IStudyManager studyManager, object studyToShowTag)
        {
            return studyManager != null && studyToShowTag != null
                && doubleClickViewType == DocType.testTRI;
        }

        private static void setupChartView(ICQGChart chartView, ICQGStudyManager studyManager, bool useGlobalRecalculationMode)
        {
            try
            {
                chartView.SetStudyManager(studyManager, Convert.ToInt32(useGlobalRecalculationMode));
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[IcViewLauncher.setupChartView] Failed to setup chart view.");
                QUAREVIAUtils.Verify(false, "[IcViewLauncher.setupChartView] Failed to setup chart view.");
            }
        }
        #endregion
    }
}
