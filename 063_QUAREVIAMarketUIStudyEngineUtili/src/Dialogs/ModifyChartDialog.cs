using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
    /// <summary>
    /// Modify chart dialog.
    /// </summary>
    public sealed class ModifyChartDialog : DialogBase
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="QUAREVIA.Market.UI.StudyEngineUtility.Dialogs.ModifyChartDialog"/> class.
        /// </summary>
        /// <param name="factory">Factory for making COM objects.</param>
        public ModifyChartDialog(IAoObjectsFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// Show a modify chart dialog.
        /// </summary>
        /// <param name="chartSpecification">Specification which contains root study, 
        /// bar build specification, etc... Shall not be null. To work correctly the provided
        /// specification shall be built via 
        /// <see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyManager.BuildChartSpecification"/>.
        /// Note: It shall not be a clone of specification from chart view.</param>
        /// <param name="isGlobalRecalculationModeUsed">If useGlobalRecalculationMode is false, 
        /// each study will be always silently calculated.  When chart view is activated an FFLD rule
        /// will be calculated in a background thread, charts will be silently updated with new data,
        /// when calculation is finished. It minimizes UI freezes in case of heavy studies. If
        /// useGlobalRecalculationMode is true, the behavior will probably need to be optimized for
        /// heavy studies. When switching a study in the Switch Study dialog, if the chart is
        /// considered to be complex, then the following dialog will be invoked: "This indicator
        /// chart appears to be large and complex and may momentarily freeze the desktop while it
        /// is recalculated." The chart view will be activated, only when calculation is
        /// complete. So, application UI will be blocked during calculation.</param>
        /// <param name="symbol">Study shall use this symbol.</param>
        /// <param name="showForModify">Should show IMon for modify or not.</param>
        /// <param name="showChartSettingsOnly">Should a P-Mon column or an IMon dialog be
        /// displayed.</param>
        /// <param name="onChartModifiedDelegate"><see cref="ModifyChartDelegate{T}"/>.</param>
        /// <param name="modificationContext">Context which will be provided on
        /// onChartModifiedDelegate.</param>
        public void Show<T>(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed,
            string symbol, bool showForModify, bool showChartSettingsOnly,
            ModifyChartDelegate<T> onChartModifiedDelegate, T modificationContext)
        {
            symbol.VerifyArgumentNotNullOrEmpty("symbol");
            // The cast requires the concrete ChartSpecification type. Arguments of other
            // implementations fail before the dialog opens.
            var spec = chartSpecification.Cast<IChartSpecification, ChartSpecification>();

            Log.Info(@"[ModifyChartDialog.Show] : Launch modify chart dialog.");

            try
            {
                show(spec, isGlobalRecalculationModeUsed, symbol, showForModify, showChartSettingsOnly, 
                    onChartModifiedDelegate, modificationContext);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown unchanged. This covers only launching the
                // dialog; Apply callbacks run later through the handler.
                Log.Error(ex, @"[ModifyChartDialog.Show] : {0}", "Failed to modify chart.");
                throw;
            }
        }
 
        /// <summary>
        /// Show modify bar build specification dialog.
        /// </summary>
        /// <param name="barBuildSpecification"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IBarBuildSpecification"/>.</param>
        /// <param name="symbol">Study shall use this symbol.</param>
        /// <param name="onBarBuildSpecModifiedDelegate"><see cref="ModifyBarBuildSpecificationDelegate{T}"/>.</param>
        /// <param name="modificationContext">Context which will be provided on
        /// onBarBuildSpecModifiedDelegate.</param>
        public void Show<T>(IBarBuildSpecification barBuildSpecification, string symbol,
            ModifyBarBuildSpecificationDelegate<T> onBarBuildSpecModifiedDelegate, T modificationContext)
        {
            symbol.VerifyArgumentNotNullOrEmpty("symbol");
            var spec = barBuildSpecification.Cast<IBarBuildSpecification, BarBuildSpec>();

            Log.Info(@"[ModifyChartDialog.Show] : Launch modify bar build specification dialog.");

            try
            {
                show(spec, symbol, onBarBuildSpecModifiedDelegate, modificationContext);
            }
            catch (Exception ex)
            {
                Log.Error(ex, @"[ModifyChartDialog.Show] : {0}", "Failed to modify bar build specification.");
                throw;
            }
        }

        private void show<T>(ChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed,
            string symbol, bool showForModify, bool showChartSettingsOnly, ModifyChartDelegate<T> onChartModifiedDelegate, T modificationContext)
        {
            var dlg = AoObjectsFactory.CreateQuareviaChartModifyDialog();
            ICQGDialogApplyHandler dialogApplyHandler = new QuareviaDialogApplyHandler(
                delegate
                {
                    // On Apply, the dialog's new study and bar build spec are read and written
                    // back into the caller's specification object. Only after that is the delegate
                    // notified, with the recalculation mode chosen in the dialog.
                    ICQGStudyManager provider = AOUtils.CreateQuareviaStudyManager((ICQGStudy)dlg.NewStudy, (ICQGBarBuildSpec)dlg.NewBarBuildSpec, AoObjectsFactory);
                    chartSpecification.Update(provider);

                    if (onChartModifiedDelegate != null)
                    {
                        onChartModifiedDelegate(chartSpecification, modificationContext, Convert.ToBoolean(dlg.IsGlobalRecalculationModeUsed()));
                    }
                });

            // The dialog gets a clone re-based onto the requested symbol, so the specification's
            // own root study keeps its symbol until Apply updates it.
            ICQGStudy study = replaceQuareviaRootStudySymbol(chartSpecification.QuareviaRootStudy, symbol);
            ICQGBarBuildSpec barBuildSpec = chartSpecification.QuareviaBarBuildSpec;
            int dialogShowForModify = Convert.ToInt32(showForModify);
            int isGlobalRecalculationModeUsedInt = Convert.ToInt32(isGlobalRecalculationModeUsed);

            // When showChartSettingsOnly is true, the P-Mon column form is launched; otherwise the
            // IMon form is launched.
            if (showChartSettingsOnly)
            {
                dlg.LaunchForPMonColumn(study, barBuildSpec, dialogShowForModify,
                    isGlobalRecalculationModeUsedInt, dialogApplyHandler);
            }
            else
            {
                dlg.LaunchForIMon(study, barBuildSpec, dialogShowForModify,
                    isGlobalRecalculationModeUsedInt, dialogApplyHandler);
            }
        }

        private void show<T>(BarBuildSpec barBuildSpecification, string symbol,
            ModifyBarBuildSpecificationDelegate<T> onBarBuildSpecModifiedDelegate, T modificationContext)
        {
            var dlg = AoObjectsFactory.CreateQuareviaChartModifyDialog();
            ICQGDialogApplyHandler dialogApplyHandler = new QuareviaDialogApplyHandler(
                delegate
                {
                    if (onBarBuildSpecModifiedDelegate != null)
                    {
                        // The delegate receives a new BarBuildSpec that wraps the dialog's result.
                        // The original specification passed in is never updated.
                        onBarBuildSpecModifiedDelegate(new BarBuildSpec((ICQGBarBuildSpec)dlg.NewBarBuildSpec), modificationContext);
                    }
                });

            ICQGBarBuildSpec barBuildSpec = barBuildSpecification.HostedQuareviaBarBuildSpecification;
            dlg.LaunchForPMonRow(symbol, barBuildSpec, dialogApplyHandler);
        }

        private ICQGStudy replaceQuareviaRootStudySymbol(ICQGStudy quareviaRootStudy, String symbol)
        {
            ICQGStudyManager studyManager = AoObjectsFactory.CreateQuareviaStudyManager();
            // Adding the study to a temporary manager lets SetBaseSymbol change its symbol. The
            // returned second clone is detached from that manager.
            ICQGStudy studyClone = (ICQGStudy)studyManager.AddStudyClone(quareviaRootStudy, null);
            studyManager.SetBaseSymbol(symbol);

            return (ICQGStudy)studyClone.Clone();
        }
    }
}
