/*
 * Builds a new StudyManager by copying the study tree of an existing one into a newly created
 * hosted study manager. Both public entry points pass a root study, a bar build spec, a symbol and
 * a compatibility flag to clone. clone creates the hosted manager, copies the root study and its
 * conditions, then walks the original manager's derived studies depth-first, wrapping each hosted
 * copy in a Study that keeps the source Tag. The hosted clone and the converted bar specification
 * live in fields during one clone call, so cloneRootStudy and cloneDerivedStudies rely on clone
 * having set them first.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// One instance stays bound to one source manager and can clone it repeatedly. Each call
    /// overwrites _quareviaStudyManagerClone and _barBuildSpecification, so two clone calls on the
    /// same instance must not run at the same time.
    /// </summary>
    internal sealed class StudyManagerCloningFactory
    {
        private readonly IAoObjectsFactory _aoObjectsFactory;
        private readonly IScaleProvider _scaleProvider;
        private readonly IExpressionProvider _expressionProvider;
        private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
        private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;
        /// <summary>
        /// This is set at the start of every clone call from the chosen bar build spec. It is
        /// handed to every Study wrapper created during that call.
        /// </summary>
        private TimeSeriesSpecification _barBuildSpecification;
        private readonly StudyManager _originalStudyManager;
        /// <summary>
        /// This is the hosted manager currently being filled. It is replaced on each clone call and
        /// ends up owned by the StudyManager that clone returns.
        /// </summary>
        private ICQGStudyManager _quareviaStudyManagerClone;

        public StudyManagerCloningFactory(IAoObjectsFactory aoObjectsFactory, StudyManager studyManagerToClone,
            IScaleProvider scaleProvider, IExpressionProvider expressionProvider,
            IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
            IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            _aoObjectsFactory = aoObjectsFactory;
            _originalStudyManager = studyManagerToClone;
            _scaleProvider = scaleProvider;
            _expressionProvider = expressionProvider;
            _studyCurveObserverRegister = studyCurveObserverRegister;
            _studyOutputDefinitionCache = studyOutputDefinitionCache;
        }

        /// <summary>
        /// Produces a copy that matches the original: same root study, bar build spec, symbol and
        /// compatibility flag.
        /// </summary>
        public StudyManager CloneStudyManager()
        {
            ICQGStudy rootStudy = ((Study) _originalStudyManager.RootStudy).HostedQuareviaStudy;
            var newBarBuildSpec = (ICQGBarBuildSpec) _originalStudyManager.HostedQuareviaStudyManager.BarBuildSpec;
            bool needToCheckUnderlyingStudyCompatibility = _originalStudyManager.NeedToCheckUnderlyingStudyCompatibility;

            return clone(rootStudy, newBarBuildSpec, _originalStudyManager.Symbol, needToCheckUnderlyingStudyCompatibility);
        }

        /// <summary>
        /// Takes the root study and bar build spec from newChartSpecification and uses newSymbol.
        /// The derived studies are still taken from the original manager's tree and hung under the
        /// new root.
        /// </summary>
        public StudyManager CloneStudyManager(ChartSpecification newChartSpecification, string newSymbol,
            bool needToCheckUnderlyingStudyCompatibility)
        {
            return clone(newChartSpecification.QuareviaRootStudy, newChartSpecification.QuareviaBarBuildSpec, newSymbol, needToCheckUnderlyingStudyCompatibility);
        }

        private StudyManager clone(ICQGStudy quareviaRootStudy, ICQGBarBuildSpec quareviaBarBuildSpec, string symbol,
            bool needToCheckUnderlyingStudyCompatibility)
        {
            Study rootStudy;
            using (var profiler = new OperationProfiler("[StudyManagerCloningFactory.clone] : Clone AO objects"))
            {
                // The order matters: the hosted manager must exist before cloneRootStudy adds to
                // it, and _barBuildSpecification must be converted before any Study wrapper is
                // constructed.
                _quareviaStudyManagerClone = _aoObjectsFactory.CreateQuareviaStudyManager();
                _barBuildSpecification = AOObjectsConverter.ConvertToTimeSeriesSpecification(quareviaBarBuildSpec);
                rootStudy = cloneRootStudy(quareviaRootStudy, symbol);
                _quareviaStudyManagerClone.SetBarBuildSpec(quareviaBarBuildSpec);
                // Convert.ToInt32 passes the flag to the hosted API as 1 for true and 0 for false.
                _quareviaStudyManagerClone.SetNeedToCheckBaseStudyCompatibility(Convert.ToInt32(needToCheckUnderlyingStudyCompatibility));

                // The walk starts at the original manager's root and pairs it with the new root
                // wrapper. Each derived study is then attached under its cloned parent.
                cloneDerivedStudies((Study) _originalStudyManager.RootStudy, rootStudy, needToCheckUnderlyingStudyCompatibility);
            }

            using (var profiler = new OperationProfiler("[StudyManagerCloningFactory.clone] : Create Study Manager wrapper"))
            {
                return new StudyManager(rootStudy, _quareviaStudyManagerClone, _scaleProvider,
                    _expressionProvider, _aoObjectsFactory, _studyCurveObserverRegister, _studyOutputDefinitionCache);
            }
        }

        private Study cloneRootStudy(ICQGStudy quareviaRootStudy, string symbol)
        {
            // A null parent adds the study as a root that has no underlying study.
            var newRootStudy = (ICQGStudy) _quareviaStudyManagerClone.AddStudyCloneAndTuneParameters(quareviaRootStudy, null);
            AOUtils.ReplaceStudyManagerSymbol(_quareviaStudyManagerClone, symbol);
            // Conditions come from the original manager's root hosted study, not from the
            // quareviaRootStudy argument. The true argument matches the IsRootStudy value that
            // cloneDerivedStudies passes for a root.
            AOUtils.CloneConditions(((Study) _originalStudyManager.RootStudy).HostedQuareviaStudy, newRootStudy, true);

            return new Study(newRootStudy, _quareviaStudyManagerClone, _scaleProvider,
                _expressionProvider, _barBuildSpecification, _studyCurveObserverRegister, _studyOutputDefinitionCache)
            {
                Tag = _originalStudyManager.RootStudy.Tag
            };
        }

        /// <summary>
        /// For each derived study of sourceStudy, this optionally checks compatibility against the
        /// destination parent, adds a hosted clone under it, wraps and links the clone, and
        /// recurses. A derived study that fails the check is skipped together with its whole
        /// subtree, because the recursion never reaches it.
        /// </summary>
        private void cloneDerivedStudies(Study sourceStudy, Study destinationStudy, bool needToCheckUnderlyingStudyCompatibility)
        {
            foreach (Study derivedStudy in sourceStudy.DerivedStudies)
            {
                ICQGStudy sourceDerivedQuareviaStudy = derivedStudy.HostedQuareviaStudy;
                ICQGStudy destinationQuareviaStudy = destinationStudy.HostedQuareviaStudy;
                // The check runs only when the flag is set. A result that Convert.ToBoolean turns
                // into false counts as incompatible.
                if (needToCheckUnderlyingStudyCompatibility &&
                !Convert.ToBoolean(_quareviaStudyManagerClone.CheckBaseStudyCompatibility(sourceDerivedQuareviaStudy, destinationQuareviaStudy)))
                    continue;

                var destinationDerivedStudy = new Study((ICQGStudy) _quareviaStudyManagerClone.AddStudyCloneAndTuneParameters(sourceDerivedQuareviaStudy, destinationQuareviaStudy),
                    _quareviaStudyManagerClone, _scaleProvider, _expressionProvider, _barBuildSpecification, _studyCurveObserverRegister, _studyOutputDefinitionCache)
                {
                    Tag = derivedStudy.Tag
                };
                // Links the new wrapper to its parent wrapper before its own children are cloned
                // beneath it.
                destinationDerivedStudy.InitializeUnderlyingStudy(destinationStudy);
                cloneDerivedStudies(derivedStudy, destinationDerivedStudy, needToCheckUnderlyingStudyCompatibility);
            }

            // Conditions for a study are copied only after all of its derived studies have been
            // added to the hosted clone.
            AOUtils.CloneConditions(sourceStudy.HostedQuareviaStudy, destinationStudy.HostedQuareviaStudy, sourceStudy.IsRootStudy);
        }
    }
}
