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
    /// Allows to add Indicator Chart alerts and to query alert limits.
    /// </summary>
    public sealed class IcAlertViewLauncher
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QUAREVIA.Market.UI.StudyEngineUtility.IcAlertViewLauncher"/> class.
        /// </summary>
        /// <param name="aoObjectsFactory">AO Service object factory.</param>
        public IcAlertViewLauncher(IAoObjectsFactory aoObjectsFactory)
        {
            _aoObjectsFactory = aoObjectsFactory.EnsureArgumentNotNull("aoObjectsFactory");
        }

        /// <summary>
        /// Remaining slots never go below zero, so a count already above its limit reports 0 rather
        /// than a negative number. Example: limit 10 and count 12 gives Math.Max(0, -2) = 0. The
        /// alert manager is fetched twice, so limit and count come from two separate calls.
        /// </summary>
        public int AvailablePriceAlertCount
        {
            get { return Math.Max(0, _aoObjectsFactory.GetQuareviaAlertManager().PriceAlertsLimit - _aoObjectsFactory.GetQuareviaAlertManager().PriceAlertsCount); }
        }

        public int AvailableStudyAlertCount
        {
            get { return Math.Max(0, _aoObjectsFactory.GetQuareviaAlertManager().StudyAlertsLimit - _aoObjectsFactory.GetQuareviaAlertManager().StudyAlertsCount); }
        }

        public int AvailableConditionAlertCount
        {
            get { return Math.Max(0, _aoObjectsFactory.GetQuareviaAlertManager().ConditionAlertsLimit - _aoObjectsFactory.GetQuareviaAlertManager().ConditionAlertsCount); }
        }

        /// <summary>
        /// The limit properties return the raw limit from the alert manager on every read. No value
        /// is cached here, so each read goes to the factory again.
        /// </summary>
        public int PriceAlertLimit
        {
            get { return _aoObjectsFactory.GetQuareviaAlertManager().PriceAlertsLimit; }
        }

        public int StudyAlertLimit
        {
            get { return _aoObjectsFactory.GetQuareviaAlertManager().StudyAlertsLimit; }
        }

        public int ConditionAlertLimit
        {
            get { return _aoObjectsFactory.GetQuareviaAlertManager().ConditionAlertsLimit; }
        }

        /// <summary>
        /// Adds new price alert.
        /// </summary>
        /// <param name="symbol">Symbol of alertable item.</param>
        /// <param name="isActive">Value which indicates whether new alert is active.</param>
        /// <returns>Value that indicates whether alert was added.</returns>
        public bool AddDefaultPriceAlert(string symbol, bool isActive)
        {
            // Null or empty symbols throw before any COM call. Only a COMException from the add
            // call becomes a false return; other exceptions propagate to the caller. The "Finish"
            // entry is logged only on success.
            Log.Info("[IcAlertViewLauncher.AddDefaultPriceAlert] Start.");
            symbol.VerifyArgumentNotNullOrEmpty("symbol");

            try
            {
                // The COM side takes the active flag as an int, so true is passed as 1 and false
                // as 0.
                _aoObjectsFactory.GetQuareviaAlertManager().AddDefaultPriceAlert(symbol, Convert.ToInt32(isActive));
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[IcAlertViewLauncher.AddDefaultPriceAlert] Failed to add default price alert.");
                return false;
            }

            Log.Info("[IcAlertViewLauncher.AddDefaultPriceAlert] Finish.");

            return true;
        }

        /// <summary>
        /// Adds new price alert.
        /// </summary>
        /// <param name="rootStudy"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudy"/></param>
        /// <param name="isActive">Value which indicates whether new alert is active.</param>
        /// <returns>Value that indicates whether alert was added.</returns>
        public bool AddPriceAlert(IStudy rootStudy, bool isActive)
        {
            Log.Info("[IcAlertViewLauncher.AddPriceAlert] Start.");
            rootStudy.VerifyArgumentNotNull("rootStudy");
            // Only a root study is accepted. A nested study fails argument verification before any
            // alert is created.
            rootStudy.VerifyArgument(rootStudy.IsRootStudy, "Root study shall be provided.");
            Study quareviaRootStudy = rootStudy.Cast<IStudy, Study>();

            try
            {
                _aoObjectsFactory.GetQuareviaAlertManager().AddPriceAlert(quareviaRootStudy.HostedQuareviaStudy, Convert.ToInt32(isActive));
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[IcAlertViewLauncher.AddPriceAlert] Failed to add price alert.");
                return false;
            }

            Log.Info("[IcAlertViewLauncher.AddPriceAlert] Finish.");

            return true;
        }

        /// <summary>
        /// Adds new study alert.
        /// </summary>
        /// <param name="curve"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyCurve"/>.</param>
        /// <param name="output"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyOutput"/>.</param>
        /// <param name="isActive">Value which indicates whether new alert is active.</param>
        /// <returns>Value that indicates whether alert was added.</returns>
        public bool AddStudyAlert(IStudyCurve curve, IStudyOutput output, bool isActive)
        {
            Log.Info("[IcAlertViewLauncher.AddStudyAlert] Start.");
            curve.VerifyArgumentNotNull("curve");
            output.VerifyArgumentNotNull("output");
            // The output index is sent to the alert manager, so the output must belong to this
            // curve. Otherwise the index would refer to another curve's outputs.
            curve.VerifyArgument(curve.StudyOutputs.Contains(output), "Curve shall contain provided output.");
            StudyCurve quareviaCurve = curve.Cast<IStudyCurve, StudyCurve>();
            StudyOutput quareviaOutput = output.Cast<IStudyOutput, StudyOutput>();

            try
            {
                _aoObjectsFactory.GetQuareviaAlertManager().AddStudyAlert(quareviaCurve.HostedQuareviaCurve, quareviaOutput.Index, Convert.ToInt32(isActive));
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[IcAlertViewLauncher.AddStudyAlert] Failed to add study alert.");
                return false;
            }

            Log.Info("[IcAlertViewLauncher.AddStudyAlert] Finish.");

            return true;
        }

        /// <summary>
        /// Adds new condition alert.
        /// </summary>
        /// <param name="studyManager"><see cref="QUAREVIA.Market.Service.StudyEngineContract.IStudyManager"/></param>
        /// <param name="condition"><see cref="QUAREVIA.Market.Service.StudyEngineContract.ICondition"/>.</param>
        /// <param name="isActive">Value which indicates whether new alert is active.</param>
        /// <returns>Value that indicates whether alert was added.</returns>
        public bool AddConditionAlert(IStudyManager studyManager, ICondition condition, bool isActive)
        {
            Log.Info("[IcAlertViewLauncher.AddConditionAlert] Start.");
            condition.VerifyArgumentNotNull("condition");
            studyManager.VerifyArgumentNotNull("studyManager");
            var quareviaCondition = condition.Cast<ICondition, Condition>();
            var quareviaStudyManager = studyManager.Cast<IStudyManager, StudyManager>();

            try
            {
                // The condition alert is tied to the study manager's bar build spec. A cast
                // failure here is an InvalidCastException, which this catch does not handle, so it
                // propagates to the caller.
                var quareviaBarBuildSpec = (ICQGBarBuildSpec)quareviaStudyManager.HostedQuareviaStudyManager.BarBuildSpec;
                _aoObjectsFactory.GetQuareviaAlertManager().AddConditionAlert(quareviaCondition.HostedQuareviaCondition, quareviaBarBuildSpec, Convert.ToInt32(isActive));
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[IcAlertViewLauncher.AddConditionAlert] Failed to add condition alert.");
                return false;
            }

            Log.Info("[IcAlertViewLauncher.AddConditionAlert] Finish.");

            return true;
        }

        private readonly IAoObjectsFactory _aoObjectsFactory;
    }
}
