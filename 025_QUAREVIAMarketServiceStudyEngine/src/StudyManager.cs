/*
 * Wraps a native COM study manager and keeps a tree of Study wrappers, held by a StudyTreeBuilder,
 * in step with it. Each public mutator checks for disposal and that the studies it is given belong
 * to this tree. It then runs a private worker inside a profiler scope between two state log
 * entries and turns a COMException into a StudyEngineException. The workers change the native
 * manager first, then rebuild or update the wrapper tree, and refresh the conditions of underlying
 * studies touched by additions or removals. The native manager reference also serves as the
 * disposal flag. The time series specification is recomputed when the symbol or chart
 * specification changes, and the base expression identifier only when the symbol changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract.Internal;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// Every Study this manager hands out wraps a native study of the current native manager, and
    /// the tree looks it up by that study's hosted instance id.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Symbol = {Symbol}; RootStudy = {RootStudy.Name}")]
    internal sealed class StudyManager : IStudyManager, IDisposable
    {
        /// <summary>
        /// Native manager that every operation goes through. It is not readonly because
        /// replaceChartSpecification swaps in a new instance and Dispose sets it to null, which is
        /// exactly what Disposed reports.
        /// </summary>
        private ICQGStudyManager _quareviaStudyManager;
        private readonly IScaleProvider _scaleProvider;
        private readonly IExpressionProvider _expressionProvider;
        private readonly IAoObjectsFactory _aoObjectsFactory;
        /// <summary>
        /// Built from the native manager's BaseSymbol; it backs Symbol and is rebuilt after a
        /// symbol replacement.
        /// </summary>
        private SymbolExpressionIdentifier _baseExpressionIdentifier;
        /// <summary>
        /// Holds StudiesFromTree, keyed by hosted instance id, and the root study; it is rebuilt
        /// after every native removal so the wrappers match the native studies again.
        /// </summary>
        private StudyTreeBuilder _studyTreeBuilder;
        /// <summary>
        /// Converted from the native bar build spec and passed to every new Study and to
        /// UpdateExpressions, so it has to be refreshed whenever the bar build spec or symbol
        /// changes.
        /// </summary>
        private TimeSeriesSpecification _timeSeriesSpecification;
        /// <summary>
        /// This is the only dependency the shared constructor does not null-check; it is passed to
        /// each new Study as given.
        /// </summary>
        private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
        private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;

        /// <summary>
        /// Builds the tree from the given extended study data, after the chained shared constructor
        /// has validated the dependencies and read the base symbol and bar build spec. A
        /// COMException during the tree build surfaces as a StudyEngineException through
        /// buildStudyTree.
        /// </summary>
        public StudyManager(ICQGStudyManager quareviaStudyManager, IScaleProvider scaleProvider,
            IExpressionProvider expressionProvider, IEnumerable<StudyExtendedData> studiesExtendedData,
            IAoObjectsFactory aoObjectsFactory,
                IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                IStudyOutputDefinitionCache studyOutputDefinitionCache) : this(quareviaStudyManager, scaleProvider,
                expressionProvider,
                aoObjectsFactory, studyCurveObserverRegister, studyOutputDefinitionCache)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(studiesExtendedData, "studiesExtendedData");
            using (new OperationProfiler("[StudyManager.StudyManager] : Build study tree"))
            {
                this.buildStudyTree(studiesExtendedData);
            }
        }

        /// <summary>
        /// Starts the tree from an existing root study wrapper. The tree builder is constructed
        /// directly here, so a COMException it raises is not wrapped.
        /// </summary>
        public StudyManager(Study rootStudy, ICQGStudyManager quareviaStudyManager, IScaleProvider scaleProvider,
            IExpressionProvider expressionProvider, IAoObjectsFactory aoObjectsFactory,
                IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                IStudyOutputDefinitionCache studyOutputDefinitionCache) : this(quareviaStudyManager, scaleProvider,
                expressionProvider,
                aoObjectsFactory, studyCurveObserverRegister, studyOutputDefinitionCache)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rootStudy, "rootStudy");
            this._studyTreeBuilder = new StudyTreeBuilder(this, rootStudy);
        }

        /// <summary>
        /// Lightweight constructor with no argument checks and no COMException wrapping. The scale
        /// provider, expression provider and curve observer register stay null. The base identifier
        /// and time series spec are still read from the native manager, so its BaseSymbol must be
        /// set.
        /// </summary>
        internal StudyManager(IAoObjectsFactory aoObjectsFactory, ICQGStudyManager quareviaStudyManager,
                IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            _aoObjectsFactory = aoObjectsFactory;
            _quareviaStudyManager = quareviaStudyManager;
            this._studyOutputDefinitionCache = studyOutputDefinitionCache;
            this.createBaseExpressionIdentifier(quareviaStudyManager);
            // Unlike the shared constructor, this path does not reject a null bar build spec; the
            // cast result goes straight to the converter.
            var quareviaBarBuildSpec = (ICQGBarBuildSpec)_quareviaStudyManager.BarBuildSpec;
            this._timeSeriesSpecification = AOObjectsConverter.ConvertToTimeSeriesSpecification(quareviaBarBuildSpec);
            // Dummy Build
            _studyTreeBuilder = new StudyTreeBuilder(this, new List<StudyExtendedData>());
        }

        /// <summary>
        /// Shared by both public constructors. It null-checks every dependency except the curve
        /// observer register, then reads the base symbol and the bar build spec from the native
        /// manager. If either is null, argument verification fails; a COM failure while reading
        /// them becomes a StudyEngineException.
        /// </summary>
        private StudyManager(ICQGStudyManager quareviaStudyManager, IScaleProvider scaleProvider,
            IExpressionProvider expressionProvider,
            IAoObjectsFactory aoObjectsFactory, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                IStudyOutputDefinitionCache studyOutputDefinitionCache)
        {
            this._quareviaStudyManager = QUAREVIAUtils.EnsureArgumentNotNull(quareviaStudyManager, "quareviaStudyManager");
            this._scaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, "scaleProvider");
            this._expressionProvider = QUAREVIAUtils.EnsureArgumentNotNull(expressionProvider, "expressionProvider");
            this._aoObjectsFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoObjectsFactory, "aoObjectsFactory");
            _studyCurveObserverRegister = studyCurveObserverRegister;
            this._studyOutputDefinitionCache = QUAREVIAUtils.EnsureArgumentNotNull(studyOutputDefinitionCache, "studyOutputDefinitionCache");
            try
            {
                this.createBaseExpressionIdentifier(quareviaStudyManager); // (re)set the base expression identifier
                ICQGBarBuildSpec quareviaBarBuildSpec = (ICQGBarBuildSpec)this._quareviaStudyManager.BarBuildSpec;
                // Rejected here so that the converter below is never handed a null bar build spec.
                QUAREVIAUtils.VerifyArgument(quareviaBarBuildSpec != null, "The study manager BBS is not set.");
                this._timeSeriesSpecification = AOObjectsConverter.ConvertToTimeSeriesSpecification(quareviaBarBuildSpec);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.StudyManager] : {0}", "Failed to initialize instance.");
                throw new StudyEngineException("Failed to initialize instance.", ex);
            }
        }

        /// <summary>
        /// Id of the base expression captured at construction or at the last ReplaceSymbol;
        /// ReplaceChartSpecification does not refresh it.
        /// </summary>
        public string Symbol
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._baseExpressionIdentifier.Id; }
        }

        public IStudy RootStudy
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._studyTreeBuilder.RootStudy; }
        }

        /// <summary>
        /// Converts the tree's Study values to IStudy on every read, without a disposal check.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IStudy> Studies
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return CollectionConverter.ConvertAll<IStudy, Study>(this._studyTreeBuilder.StudiesFromTree.Values); }
        }

        /// <summary>
        /// Wraps the current native manager in a ChartSpecification. The result is the concrete
        /// type that ReplaceChartSpecification and the second Clone overload require.
        /// </summary>
        public IChartSpecification BuildChartSpecification()
        {
            Log.Debug("[StudyManager.BuildChartSpecification] Build chart specification.");
            var chartSpec = new ChartSpecification(this._quareviaStudyManager);
            Log.Debug("[StudyManager.BuildChartSpecification] Chart specification '{0}' is built.",
                chartSpec.GetLongCaption(true));
            return chartSpec;
        }

        /// <summary>
        /// Scans the tree in a line and returns the first study whose Tag equals the argument by
        /// Equals. Studies with a null Tag are skipped, and null is returned when nothing matches;
        /// only a null tag argument is rejected.
        /// </summary>
        public IStudy GetStudyByTag(object tag)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(tag, "tag");
            foreach (Study study in this._studyTreeBuilder.StudiesFromTree.Values)
                if (study.Tag != null && study.Tag.Equals(tag))
                    return study;
            return null;
        }

        /// <summary>
        /// Validates the call, then runs replaceSymbol under a profiler. Only a COMException is
        /// converted to a StudyEngineException, so argument and other exceptions reach the caller
        /// unchanged.
        /// </summary>
        public void ReplaceSymbol(string symbol)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
            try
            {
                LogUtility.LogStudyManagerState(this, "Before applying base symbol {0}.", symbol);
                using (new OperationProfiler("[StudyManager.ReplaceSymbol]"))
                {
                    this.replaceSymbol(symbol);
                }

                LogUtility.LogStudyManagerState(this, "After applying base symbol {0}.", symbol);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.ReplaceSymbol] : {0}", "Failed to replace the symbol.");
                throw new StudyEngineException("Failed to replace the symbol.", ex);
            }
        }

        public void ReplaceChartSpecification(IChartSpecification chartSpecification)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(chartSpecification, "chartSpecification");
            // The worker reads the specification's native bar build spec and root study directly,
            // so an IChartSpecification of any other concrete type is refused up front.
            QUAREVIAUtils.VerifyArgument(chartSpecification is ChartSpecification,
                "The chart specification is created outside this library.");
            try
            {
                LogUtility.LogStudyManagerState(this, "Before replace chart specification {0}", chartSpecification.GetLongCaption(true));
                using (new OperationProfiler("[StudyManager.ReplaceChartSpecification]"))
                {
                    this.replaceChartSpecification((ChartSpecification)chartSpecification);
                }
                LogUtility.LogStudyManagerState(this, "After replace chart specification {0}", chartSpecification.GetLongCaption(true));
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.ReplaceChartSpecification] : {0}", "Failed to replace the root study.");
                throw new StudyEngineException("Failed to replace the root study.", ex);
            }
        }

        /// <summary>
        /// Creates a fresh native study of the given type and adds a copy of it under the
        /// underlying study, which must belong to this manager. keepUnderlyingConditions is passed
        /// as false, so the underlying study's color signals are not backed up. If the new study
        /// affects base conditions, the underlying wrapper reloads its conditions instead.
        /// </summary>
        public IStudy AddStudy(IStudy underlyingStudy, Guid studyTypeId)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(underlyingStudy, "underlyingStudy");
            // An object that is not this library's Study casts to null and fails the first check
            // inside validateStudyMembership.
            this.validateStudyMembership(underlyingStudy as Study);

            try
            {
                LogUtility.LogStudyManagerState(this, "Before adding study.");
                Study added;
                using (new OperationProfiler("[StudyManager.AddStudy]"))
                {
                    var quareviaUnderlyingStudy = (Study)underlyingStudy;
                    ICQGStudy quareviaStudyToAdd = _aoObjectsFactory.CreateQuareviaStudy(studyTypeId);
                    // A null result from the factory is rejected before the native manager is
                    // touched.
                    QUAREVIAUtils.VerifyNotNull(quareviaStudyToAdd, "quareviaStudy");
                    added = new Study(
                        this.addStudyClone(quareviaUnderlyingStudy, quareviaStudyToAdd, false), this._quareviaStudyManager,
                        this._scaleProvider, this._expressionProvider, this._timeSeriesSpecification,
                        this._studyCurveObserverRegister, this._studyOutputDefinitionCache);
                    // The wrapper joins the tree only after the native add has returned, so a COM
                    // failure during the add leaves the tree as it was.
                    this._studyTreeBuilder.AddStudyToTree(added, quareviaUnderlyingStudy);
                }
                LogUtility.LogStudyManagerState(this, "After adding study.");

                return added;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.AddStudy] : {0}", "Failed to add the study to the study manager.");
                throw new StudyEngineException("Failed to add the study to the study manager.", ex);
            }
        }


        /// <summary>
        /// Adds a copy of an existing study's native study under the underlying study. Only the
        /// underlying study must belong to this manager; the cloning study just has to be a Study.
        /// The new wrapper is built from the cloning wrapper together with the added native study.
        /// </summary>
        public IStudy AddStudyClone(IStudy underlyingStudy, IStudy cloningStudy, bool keepUnderlyingConditions)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(underlyingStudy, "underlyingStudy");
            QUAREVIAUtils.VerifyArgumentNotNull(cloningStudy, "cloningStudy");
            QUAREVIAUtils.VerifyArgument(cloningStudy is Study, "The adding study is created outside this library.");
            this.validateStudyMembership(underlyingStudy as Study);

            try
            {
                LogUtility.LogStudyManagerState(this, "Before adding clone");
                Study added;
                using (new OperationProfiler("[StudyManager.AddStudyClone]"))
                {
                    var cloningStudyStore = (Study)cloningStudy;
                    var underlyingStudyStore = (Study)underlyingStudy;
                    ICQGStudy addedQuareviaStudy = addStudyClone(underlyingStudyStore, cloningStudyStore.HostedQuareviaStudy, keepUnderlyingConditions);
                    added = new Study(cloningStudyStore, addedQuareviaStudy, this._quareviaStudyManager, this._scaleProvider,
                        this._expressionProvider, this._timeSeriesSpecification,
                        this._studyCurveObserverRegister, this._studyOutputDefinitionCache);
                    this._studyTreeBuilder.AddStudyToTree(added, underlyingStudyStore);
                }
                LogUtility.LogStudyManagerState(this, "After adding clone");

                return added;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.AddStudyClone] : {0}", "Failed to add the study clone to the study manager.");
                throw new StudyEngineException("Failed to add the study clone to the study manager.", ex);
            }
        }

        /// <summary>
        /// Requires a Study from this manager's tree; removeStudy removes it natively, rebuilds the
        /// tree and refreshes the former underlying study.
        /// </summary>
        public void RemoveStudy(IStudy study)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(study, "study");
            this.validateStudyMembership(study as Study);

            try
            {
                LogUtility.LogStudyManagerState(this, "Before removing study");
                using (new OperationProfiler("[StudyManager.RemoveStudy]"))
                {
                    this.removeStudy((Study)study);
                }

                LogUtility.LogStudyManagerState(this, "After removing study");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.RemoveStudy] : {0}",
                    "Failed to remove the study from the study manager.");
                throw new StudyEngineException("Failed to remove the study from the study manager.", ex);
            }
        }

        /// <summary>
        /// Removes the studies of the given type and returns the identifiers reported by the tree
        /// builder's tweaker. The type id itself is not validated.
        /// </summary>
        public IList<object> RemoveCustomStudy(Guid studyTypeId)
        {
            this.throwIfDisposed();
            // Empty default that the worker's result replaces on success; on a COMException the
            // method throws instead of returning it.
            IList<object> removedStudiesIdentifiers = new List<object>();

            try
            {
                LogUtility.LogStudyManagerState(this, "Before removing custom study");
                using (new OperationProfiler("[StudyManager.RemoveCustomStudy]"))
                {
                    removedStudiesIdentifiers = this.removeCustomStudy(studyTypeId);
                }

                LogUtility.LogStudyManagerState(this, "After removing custom study");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.RemoveCustomStudy] : {0}",
                    "Failed to remove custom  study from the study manager.");
                throw new StudyEngineException("Failed to remove custom  study from the study manager.", ex);
            }

            return removedStudiesIdentifiers;
        }

        /// <summary>
        /// Delegates the copy to StudyManagerCloningFactory with this manager's dependencies; the
        /// log entry afterwards records the clone's state, not this manager's.
        /// </summary>
        public IStudyManager Clone()
        {
            this.throwIfDisposed();
            StudyManager cloned;

            try
            {
                LogUtility.LogStudyManagerState(this, "Clone study manager");
                using (new OperationProfiler("[StudyManager.Clone]"))
                {
                    var factory = new StudyManagerCloningFactory(_aoObjectsFactory, this, this._scaleProvider,
                        this._expressionProvider, this._studyCurveObserverRegister, this._studyOutputDefinitionCache);
                    cloned = factory.CloneStudyManager();
                }

                LogUtility.LogStudyManagerState(cloned, "Cloned study manager");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.Clone] : {0}", "Failed to clone the study manager.");
                throw new StudyEngineException("Failed to clone the study manager.", ex);
            }

            return cloned;
        }
        
        /// <summary>
        /// Same as Clone, but the factory also applies the new chart specification and symbol and
        /// receives the compatibility-check flag. The specification must be this library's
        /// ChartSpecification and the symbol non-empty.
        /// </summary>
        public IStudyManager Clone(IChartSpecification newChartSpecification, string newSymbol, bool needToCheckUnderlyingStudyCompatibility)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(newChartSpecification, "newChartSpecification");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(newSymbol, "newSymbol");
            QUAREVIAUtils.VerifyArgument(newChartSpecification is ChartSpecification, "The chart specification is created outside this library.");
            StudyManager cloned;

            try
            {
                LogUtility.LogStudyManagerState(this, "Clone study manager and replace chart specification '{0}' and symbol '{1}'",
                    newChartSpecification.GetLongCaption(true),
                    newSymbol);
                using (new OperationProfiler("[StudyManager.Clone(newChartSpecification, newSymbol)]"))
                {
                    var factory = new StudyManagerCloningFactory(_aoObjectsFactory, this, this._scaleProvider,
                        this._expressionProvider, this._studyCurveObserverRegister, this._studyOutputDefinitionCache);
                    cloned = factory.CloneStudyManager((ChartSpecification)newChartSpecification, newSymbol, needToCheckUnderlyingStudyCompatibility);
                }

                LogUtility.LogStudyManagerState(cloned, "Cloned Study manager");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.Clone(newChartSpecification, newSymbol)] : {0}",
                    "Failed to clone the study manager.");
                throw new StudyEngineException("Failed to clone the study manager.", ex);
            }

            return cloned;
        }

        /// <summary>
        /// Stored on the native manager as an integer. The getter maps any nonzero value to true;
        /// the setter writes 1 for true and 0 for false. Both always act on the current native
        /// manager.
        /// </summary>
        public bool NeedToCheckUnderlyingStudyCompatibility
        {
            get
            {
                this.throwIfDisposed();
                try
                {
                    return Convert.ToBoolean(_quareviaStudyManager.GetNeedToCheckBaseStudyCompatibility());
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    Log.Error(ex, "[StudyManager.get_NeedToCheckUnderlyingStudyCompatibility] : {0}",
                        "Failed to set value indicating whether compatibility with base studies is required to be checked for the study manager.");
                    throw new StudyEngineException("Failed to set value indicating whether compatibility with base studies is required to be checked for the study manager.", ex);
                }
            }
            set
            {
                this.throwIfDisposed();
                try
                {
                    _quareviaStudyManager.SetNeedToCheckBaseStudyCompatibility(Convert.ToInt32(value));
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    Log.Error(ex, "[StudyManager.set_NeedToCheckUnderlyingStudyCompatibility] : {0}",
                        "Failed to set value indicating whether compatibility with base studies is required to be checked for the study manager.");
                    throw new StudyEngineException("Failed to set value indicating whether compatibility with base studies is required to be checked for the study manager.", ex);
                }
            }
        }

        /// <summary>
        /// Both arguments must be this library's Study so their hosted native studies can be handed
        /// to the native compatibility check; the native result is converted to bool, with nonzero
        /// meaning compatible.
        /// </summary>
        public bool CheckUnderlyingStudyCompatibility(IStudy study, IStudy underlyingStudy)
        {
            this.throwIfDisposed();
            QUAREVIAUtils.VerifyArgumentNotNull(study, "study");
            QUAREVIAUtils.VerifyArgumentNotNull(underlyingStudy, "underlyingStudy");
            QUAREVIAUtils.VerifyArgument(study is Study, "Parameter 'study' is created outside this library.");
            QUAREVIAUtils.VerifyArgument(underlyingStudy is Study, "Parameter 'underlyingStudy' is created outside this library.");

            try
            {
                return Convert.ToBoolean(_quareviaStudyManager.CheckBaseStudyCompatibility(((Study)study).HostedQuareviaStudy,
                    ((Study)underlyingStudy).HostedQuareviaStudy));
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.CheckUnderlyingStudyCompatibility] : {0}",
                    "Failed to check underlying study compatibility with base study.");
                throw new StudyEngineException("Failed to check underlying study compatibility with base study.", ex);
            }
        }

        /// <summary>
        /// Short-circuits: when checking is off it returns true without calling
        /// CheckUnderlyingStudyCompatibility, so that method's argument checks are skipped too. The
        /// property read still throws if the manager is disposed.
        /// </summary>
        public bool CheckUnderlyingStudyCompatibilityIfNecessary(IStudy study, IStudy underlyingStudy)
        {
            return !this.NeedToCheckUnderlyingStudyCompatibility ||
                this.CheckUnderlyingStudyCompatibility(study, underlyingStudy);
        }

        /// <summary>
        /// A second call finds Disposed true and returns at once. The tree is reset before the
        /// native reference is cleared; afterwards every method that calls throwIfDisposed throws
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (this.Disposed)
                return;
            this._studyTreeBuilder.Reset();
            this._quareviaStudyManager = null;
        }

        /// <summary>
        /// No separate flag exists; a null native manager means disposed.
        /// </summary>
        internal bool Disposed
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._quareviaStudyManager == null; }
        }

        /// <summary>
        /// Internal accessors expose the native manager and the dependencies handed to each Study,
        /// so other types in the assembly can build wrappers consistent with this manager.
        /// </summary>
        internal ICQGStudyManager HostedQuareviaStudyManager
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._quareviaStudyManager; }
        }

        internal IScaleProvider ScaleProvider
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._scaleProvider; }
        }

        internal IExpressionProvider ExpressionProvider
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._expressionProvider; }
        }

        internal TimeSeriesSpecification TimeSeriesSpecification
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._timeSeriesSpecification; }
        }

        internal IStudyEngineObjectObserverRegister<IStudyCurve> StudyCurveObserverRegister
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this._studyCurveObserverRegister; }
        }

        internal IStudyOutputDefinitionCache StudyOutputDefinitionCache
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _studyOutputDefinitionCache;
            }
        }


        /// <summary>
        /// Exposes the tree rebuild to other types in the assembly, for use after they change the
        /// native manager directly.
        /// </summary>
        internal void RebuildStudyTree()
        {
            this._studyTreeBuilder.Rebuild();
        }

        /// <summary>
        /// Reads the native BaseSymbol as an expression. A missing one fails argument verification
        /// rather than producing an identifier.
        /// </summary>
        private void createBaseExpressionIdentifier(ICQGStudyManager quareviaStudyManager)
        {
            var quareviaBaseExpression = (ICQGExpression)quareviaStudyManager.BaseSymbol;
            QUAREVIAUtils.VerifyArgument(quareviaBaseExpression != null, "The study manager base expression is not set.");
            this._baseExpressionIdentifier = new SymbolExpressionIdentifier(quareviaBaseExpression);
        }

        /// <summary>
        /// Swaps in a freshly created native manager. The compatibility flag is read before the
        /// swap and written back afterwards, because the property always targets the current native
        /// manager. The old manager is held by a ScopedReference for the duration of the block.
        /// </summary>
        private void replaceChartSpecification(ChartSpecification chartSpecification)
        {
            bool needToCheckUnderlyingStudyCompatibility = this.NeedToCheckUnderlyingStudyCompatibility;
            using (new ScopedReference(this._quareviaStudyManager))
            {
                this._quareviaStudyManager = this._aoObjectsFactory.CreateQuareviaStudyManager();
                this.NeedToCheckUnderlyingStudyCompatibility = needToCheckUnderlyingStudyCompatibility;
                // The time series spec is converted from the new bar build spec first. The tree is
                // then rebuilt from the specification's root study, and only after that is the bar
                // build spec set on the new native manager.
                this._timeSeriesSpecification = AOObjectsConverter.ConvertToTimeSeriesSpecification(chartSpecification.QuareviaBarBuildSpec);
                this._studyTreeBuilder.ReplaceRootStudy(chartSpecification.QuareviaRootStudy);
                _quareviaStudyManager.SetBarBuildSpec(chartSpecification.QuareviaBarBuildSpec);
            }
        }

        /// <summary>
        /// Wraps tree construction from extended data so that a COM failure there reports as a
        /// StudyEngineException, as the public methods do.
        /// </summary>
        private void buildStudyTree(IEnumerable<StudyExtendedData> studiesExtendedData)
        {
            try
            {
                _studyTreeBuilder = new StudyTreeBuilder(this, studiesExtendedData);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Log.Error(ex, "[StudyManager.buildStudyTree] : {0}", "Failed to build study tree.");
                throw new StudyEngineException("Failed to build study tree.", ex);
            }
        }

        /// <summary>
        /// Callers pass the result of an as-cast, so null means the object is not this library's
        /// Study. A Study from another manager passes the null check but fails the instance-id
        /// lookup in this tree.
        /// </summary>
        private void validateStudyMembership(Study study)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(study, "The adding study is created outside this library.");
            QUAREVIAUtils.VerifyArgument(_studyTreeBuilder.StudiesFromTree.ContainsKey(study.HostedInstanceId),
                "The study does not belong to this study manager.");
        }

        /// <summary>
        /// Chooses how to add the copy. If the cloned study affects base conditions and
        /// keepUnderlyingConditions is true, the underlying study's color signal parameters are
        /// backed up and reapplied around the native add. If it affects them and the flag is false,
        /// the native add runs and the underlying wrapper reloads its conditions. If it does not
        /// affect them, only the native add runs.
        /// </summary>
        private ICQGStudy addStudyClone(Study underlyingStudy, ICQGStudy cloningQuareviaStudy, bool keepUnderlyingConditions)
        {
           bool affectsBaseStudyConditions = AOUtils.AffectsBaseStudyConditions(cloningQuareviaStudy);

            ICQGStudy addedQuareviaStudy;
            if (affectsBaseStudyConditions && keepUnderlyingConditions)
            {
                // Save colors signals before adding the study.
                addedQuareviaStudy = addStudyCloneAndRestoreUnderlyingConditions(underlyingStudy, cloningQuareviaStudy);
            }
            else
            {
                addedQuareviaStudy = (ICQGStudy)_quareviaStudyManager.AddStudyCloneAndTuneParameters(cloningQuareviaStudy,
                    underlyingStudy.HostedQuareviaStudy);
                if (affectsBaseStudyConditions)
                    underlyingStudy.UpdateConditions();
            }
            return addedQuareviaStudy;
        }

        /// <summary>
        /// Color signal parameters are collected before the native add and applied back after it,
        /// together with whether the underlying study is the root study.
        /// </summary>
        private ICQGStudy addStudyCloneAndRestoreUnderlyingConditions(Study underlyingStudy, ICQGStudy cloningQuareviaStudy)
        {
            var colorSignalParametersToBackup = AOUtils.CollectColorSignalParameters(underlyingStudy.HostedQuareviaStudy);
            ICQGStudy addedQuareviaStudy = (ICQGStudy)_quareviaStudyManager.AddStudyCloneAndTuneParameters(cloningQuareviaStudy,
                underlyingStudy.HostedQuareviaStudy);
            AOUtils.ApplyConditions(underlyingStudy.HostedQuareviaStudy, colorSignalParametersToBackup, underlyingStudy.IsRootStudy);
            return addedQuareviaStudy;
        }

        /// <summary>
        /// The underlying study is captured before the native removal and the tree rebuild, because
        /// it is still needed afterwards to refresh its conditions; updateStudyConditions skips it
        /// if it is null or has left the manager.
        /// </summary>
        private void removeStudy(Study study)
        {
            var baseStudy = (Study)study.UnderlyingStudy;
            _quareviaStudyManager.RemoveStudy(study.HostedInstanceId);
            _studyTreeBuilder.Rebuild();
            updateStudyConditions(baseStudy);
        }

        /// <summary>
        /// For example, with custom studies of this type under studies A and B, A and B are
        /// collected first. The tweaker is then called with the type id and the current tree, and
        /// the tree is rebuilt before A and B refresh their conditions. If two custom studies share
        /// A, A is listed and refreshed twice.
        /// </summary>
        private IList<object> removeCustomStudy(Guid studyTypeId)
        {
            IList<Study> underlyingStudies = new List<Study>();

            // Underlying studies can be removed so we should update their condition after removal of custom studies
            foreach (Study study in this._studyTreeBuilder.StudiesFromTree.Values)
                if (study.TypeId == studyTypeId)
                    underlyingStudies.Add((Study)study.UnderlyingStudy);

            var removedStudiesIdentifiers =
                this._studyTreeBuilder.NativeStudyManagerBehaviorTweaker.RemoveSubtreeOfRemovedCustomStudies(
                studyTypeId, _studyTreeBuilder.StudiesFromTree);

            this._studyTreeBuilder.Rebuild();
            foreach (Study study in underlyingStudies)
                updateStudyConditions(study);

            return removedStudiesIdentifiers;
        }

        /// <summary>
        /// Skips null and any study that no longer belongs to a manager, so the refreshes after a
        /// removal never touch a removed wrapper.
        /// </summary>
        private static void updateStudyConditions(Study study)
        {
            if (study != null && study.BelongsToStudyManager)
                study.UpdateConditions();
        }

        /// <summary>
        /// The native symbol is replaced first. The tree is then synchronized with any studies the
        /// native side dropped, so the expression refresh below only covers remaining studies. The
        /// spec and base identifier are recomputed before the loop so each study receives the new
        /// time series specification.
        /// </summary>
        private void replaceSymbol(string symbol)
        {
            AOUtils.ReplaceStudyManagerSymbol(this._quareviaStudyManager, symbol);
            synchronizeStudies();
            // Update the time series specification.
            this._timeSeriesSpecification =
                AOObjectsConverter.ConvertToTimeSeriesSpecification((ICQGBarBuildSpec)this._quareviaStudyManager.BarBuildSpec);
            createBaseExpressionIdentifier(this._quareviaStudyManager);
            foreach (IStudy study in this.Studies)
            {
                ((Study)study).UpdateExpressions(this._timeSeriesSpecification);
            }
        }

        /// <summary>
        /// Compares counts only, so equal counts return early without checking ids. Otherwise each
        /// native study is mapped to its wrapper by instance id using First, which throws
        /// InvalidOperationException if a native study has no wrapper. Example: with 5 wrappers and
        /// 3 native studies, the 2 wrappers left over are the dropped ones, and their underlying
        /// studies have their conditions refreshed after the rebuild.
        /// </summary>
        private void synchronizeStudies()
        {
            var quareviaStudyCollection = (ICQGCollection)_quareviaStudyManager.Studies;
            if (quareviaStudyCollection.Count == _studyTreeBuilder.StudiesFromTree.Values.Count)
                return;
            List<IStudy> remainedStudies = new List<IStudy>();
            for (int i = 0; i < quareviaStudyCollection.Count; i++)
            {
                var quareviaStudy = (ICQGStudy)quareviaStudyCollection[i];
                IStudy remainedStudy = _studyTreeBuilder.StudiesFromTree.Values.First(study => quareviaStudy.InstanceID == study.HostedInstanceId);
                remainedStudies.Add(remainedStudy);
            }
            // Underlying studies of the dropped wrappers; OfType removes null entries, so dropped
            // root-level studies contribute nothing.
            List<Study> underlyingStudies = _studyTreeBuilder.StudiesFromTree.Values
                .Except<IStudy>(remainedStudies)
                .Select(study => study.UnderlyingStudy)
                .OfType<Study>()
                .ToList();
            // close the study manager - to build the chart spec and to build the actual AO hierarchy
            _studyTreeBuilder.Rebuild();
            // the studies that have been "unconditionally" deleted from the study manager and referenced (their "time" references)
            // are updated
            underlyingStudies.ForEach(updateStudyConditions);
        }

        /// <summary>
        /// Guard that the public mutators and the compatibility property call first, so they fail
        /// with ObjectDisposedException instead of dereferencing a null native manager.
        /// </summary>
        private void throwIfDisposed()
        {
            if (this.Disposed)
                throw new System.ObjectDisposedException("StudyManager is disposed.");
        }
    }
}
