using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Service.Accessories;
using QUAREVIA.Market.Service.StudyEngineContract;
using Color = System.Drawing.Color;

namespace QUAREVIA.Market.Service.StudyEngine
{
    /// <summary>
    /// Represents study curves of the study engine service.
    /// </summary>
    [DebuggerDisplay("{Name}; IsSwitchedOff = {IsSwitchedOff}; IsHidden = {IsHidden}")]
    internal sealed class StudyCurve : IStudyCurve
    {
        /// <summary>
        /// Invoked after every successful condition change so the owner can rebuild condition
        /// state; never null-checked here, so a null delegate fails only when a condition is
        /// changed.
        /// </summary>
        private readonly UpdateConditionsDelegate _updateConditionsDelegate;

        /// <summary>
        /// The curve is swapped by ReplaceHostedQuareviaCurve, which leaves the output and
        /// condition wrappers in place and refreshes them against the new curve.
        /// </summary>
        private ICQGCurve _quareviaCurve;

        private TimeSeriesSpecification _timeSeriesSpecification;

        private string _name;
        private string _tag;
        private bool _isSwitchedOff;
        private bool _isHidden;
        private Color _color;
        private readonly StudyOutputs _studyOutputs;
        private readonly Conditions _conditions;
        private bool _canAddCondition;
        private bool _canBeUnderlyingForStudy;
        private bool _hasColors;
        /// <summary>
        /// Stays null when no register is passed in; then no observer is created and
        /// DisableCalculation skips unregistering.
        /// </summary>
        private StudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
        private StudyCurveObserver _studyCurveObserver;

        #region IStudyCurve, etc implementation
        /// <summary>
        /// Gets name of the study curve.
        /// </summary>
        public string Name { [DebuggerStepThrough] get { return _name; } }

        /// <summary>
        /// Gets the tag of the study curve.
        /// </summary>
        public string Tag { [DebuggerStepThrough] get { return _tag; } }

        /// <summary>
        /// Gets true if study curve is switched off; otherwise, false.
        /// </summary>
        public bool IsSwitchedOff { [DebuggerStepThrough] get { return _isSwitchedOff; } }

        /// <summary>
        /// Gets true if study curve is hidden; otherwise, false.
        /// </summary>
        public bool IsHidden { [DebuggerStepThrough] get { return _isHidden; } }

        /// <summary>
        /// Gets color of the study curve.
        /// </summary>
        public Color Color { [DebuggerStepThrough] get { return _color; } }

        /// <summary>
        /// Gets value indicating whether study curve has a single or multiple colors.
        /// </summary>
        public bool HasColors { [DebuggerStepThrough] get { return _hasColors; } }

        /// <summary>
        /// Gets collection of study outputs.
        /// </summary>
        public IMarketIndicators<IStudyOutput> StudyOutputs { [DebuggerStepThrough] get { return _studyOutputs; } }

        /// <summary>
        /// Gets collection of study conditions.
        /// </summary>
        public IMarketIndicators<ICondition> Conditions { [DebuggerStepThrough] get { return _conditions; } }

        /// <summary>
        /// Gets value indicating whether study curve supports conditions.
        /// </summary>
        public bool CanAddCondition { [DebuggerStepThrough] get { return _canAddCondition; } }

        /// <summary>
        /// Gets a value indicating whether curve can be underlying (base) for a study.
        /// </summary>
        public bool CanBeUnderlyingForStudy { [DebuggerStepThrough] get { return _canBeUnderlyingForStudy; } }

        /// <summary>
        /// Adds the specified condition (a clone of template-study condition) to the curve conditions collection.
        /// </summary>
        /// <param name="condition">Condition to be added to the curve conditions collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="condition"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The study curve doesn't support conditions.</exception>
        /// <exception cref="StudyEngineException">The condition could not be added to the study curve.</exception>
        public void AddConditionClone(ICondition condition)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(condition, "condition");
            QUAREVIAUtils.Verify(_canAddCondition, "The curve doesn't support conditions.");
            try
            {
                // The curve reports success as a value that is converted to bool; false means it
                // rejected the condition, so only the explicit throw below signals failure and the
                // delegate is not called.
                if (!Convert.ToBoolean(_quareviaCurve.AddCondition(((Condition)condition).HostedQuareviaCondition)))
                {
                    Log.Error("[StudyCurve.AddConditionClone] : {0}", "Failed to add condition to the study curve.");
                    throw new StudyEngineException("Failed to add condition to the study curve.");
                }

                // Runs only after the curve accepted the condition, so the wrapper collection is
                // never refreshed for a failed add.
                _updateConditionsDelegate();
            }
            catch(COMException exception)
            {
                Log.Error(exception, "[StudyCurve.AddConditionClone] : {0}", "Failed to add condition to the study curve.");
                throw new StudyEngineException("Failed to add condition to the study curve.", exception);
            }
        }

        /// <summary>
        /// Replaces all conditions in the curve conditions collection with a given ones.
        /// </summary>
        /// <param name="conditions">Conditions to be set to the curve conditions collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="conditions"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The study curve doesn't support conditions.</exception>
        /// <exception cref="StudyEngineException">Failed to replace existing conditions with the specified ones.</exception>
        public void ReplaceConditions(IList<ICondition> conditions)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(conditions, "conditions");
            QUAREVIAUtils.Verify(_canAddCondition, "The curve doesn't support conditions.");

            using (new OperationProfiler("[StudyCurve.ReplaceConditions] : Replace Conditions"))
            {
                try
                {
                    // The curve takes an object array of the hosted condition instances, keeping
                    // the caller's order; an empty list produces an empty array.
                    object[] quareviaConditions = new object[conditions.Count];
                    for (int i = 0; i < conditions.Count; ++i)
                    {
                        // Each item must be a Condition from this engine, since only that type
                        // carries HostedQuareviaCondition; any other ICondition throws
                        // InvalidCastException.
                        quareviaConditions[i] = ((Condition)conditions[i]).HostedQuareviaCondition;
                    }
                    if (!Convert.ToBoolean(_quareviaCurve.SetConditions(quareviaConditions)))
                    {
                        Log.Error("[StudyCurve.ReplaceConditions] : {0}", "Failed to replace curve conditions.");
                        throw new StudyEngineException("Failed to replace curve conditions.");
                    }

                    _updateConditionsDelegate();
                }
                catch (COMException exception)
                {
                    Log.Error(exception, "[StudyCurve.AddConditionClone] : {0}", "Failed to replace curve conditions.");
                    throw new StudyEngineException("Failed to replace curve conditions.", exception);
                }
            }
        }

        /// <summary>
        /// Removes condition with specified name from curve conditions collection.
        /// </summary>
        /// <returns>Returns true if condition was removed successfully; otherwise, false.</returns>
        /// <exception cref="StudyEngineException">The condition could not be removed from the study curve.</exception>
        public bool RemoveCondition(string conditionName)
        {
            // An unknown name returns false without touching the curve, so removing twice is
            // harmless.
            ICondition conditionToRemove = _conditions.Find(conditionName);
            if (conditionToRemove == null)
            {
                return false;
            }

            try
            {
                // The curve removes by the condition's TypeId string, not by the name used for the
                // lookup above.
                _quareviaCurve.RemoveCondition(conditionToRemove.TypeId.ToString());
                _updateConditionsDelegate();
            }
            catch(COMException exception)
            {
                Log.Error(exception, "[StudyCurve.RemoveCondition] : {0}.", "Failed to remove condition from the study curve.");
                throw new StudyEngineException("Failed to remove condition from the study curve.", exception);
            }

            return true;
        }

        /// <summary>
        /// Sets color of the specified condition.
        /// </summary>
        /// <param name="conditionName">Name of condition to set color.</param>
        /// <param name="color">Color to set.</param>
        /// <exception cref="StudyEngineException">The condition color could not be set.</exception>
        void IStudyCurve.SetConditionColor(string conditionName, Color color)
        {
            // The cast assumes the conditions collection holds Condition instances, which holds
            // because Conditions is built from the hosted curve.
            Condition condition = (Condition)_conditions.Find(conditionName);
            QUAREVIAUtils.Verify(condition != null, "Not existing condition name {0} is provided.", conditionName);

            // The platform stores colours as 32-bit ARGB integers, so the colour is converted
            // before the COM call.
            Int32 argbColor = (Int32)ColorConverter.ConvertFromColor(color);

            try
            {
                condition.HostedQuareviaCondition.SetColor(argbColor);
                // The colour is set on the hosted condition instance and then all conditions are
                // re-sent to the curve; ReplaceConditions also runs the update delegate. Its own
                // failures already arrive as StudyEngineException and are not wrapped again here.
                ReplaceConditions(_conditions);
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[StudyCurve.SetConditionColor] : {0}.", "Failed to set condition color.");
                throw new StudyEngineException("Failed to set condition color.", exception);
            }
        }

        /// <summary>
        /// Sets color of the specified study output.
        /// </summary>
        /// <param name="outputName">Name of study output to set color.</param>
        /// <param name="color">Color to set.</param>
        /// <exception cref="StudyEngineException">The study output color could not be set.</exception>
        public void SetOutputColor(string outputName, Color color)
        {
            StudyOutput studyOutput = (StudyOutput)_studyOutputs.Find(outputName);
            QUAREVIAUtils.Verify(studyOutput != null, "Not existing output name {0} is provided.", outputName);

            Int32 argbColor = (Int32)ColorConverter.ConvertFromColor(color);

            try
            {
                // Outputs are addressed on the curve by index, not by name.
                _quareviaCurve.SetOutputColor(studyOutput.Index, argbColor);

                // Curve data is refreshed first because colour and HasColors can change, then the
                // output wrappers are merged against the curve.
                updateStudyCurveData();
                updateOutputs();
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[StudyCurve.SetOutputColor] : {0}.", "Failed to set output color.");
                throw new StudyEngineException("Failed to set output color.", exception);
            }
        }

        #endregion

        private StudyCurve(UpdateConditionsDelegate updateConditionsDelegate,
                           ICQGCurve quareviaCurve,
                           IScaleProvider scaleProvider,
                           IExpressionProvider expressionProvider,
                           TimeSeriesSpecification timeSeriesSpecification,
                           IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                           IStudyOutputDefinitionCache studyOutputDefinitionCache,
                           IPriceFormatter priceFormatter) : this(updateConditionsDelegate, timeSeriesSpecification, studyCurveObserverRegister)
        {
            // This sets _quareviaCurve, which the StudyOutputs constructor and the conditions read
            // below depend on.
            initializeStudyCurveData(quareviaCurve);
            _studyOutputs = new StudyOutputs(scaleProvider, expressionProvider, _timeSeriesSpecification, _quareviaCurve, studyOutputDefinitionCache, priceFormatter);
            // Duplicates must be removed on the hosted curve before the Conditions wrapper is
            // built, so every name appears only once in the wrapper.
            removeDuplicatedConditions();
            _conditions = new Conditions(expressionProvider, _timeSeriesSpecification, _quareviaCurve.Conditions);
        }

        private StudyCurve(StudyCurve templateStudyCurve,
                           UpdateConditionsDelegate updateConditionsDelegate,
                           ICQGCurve quareviaCurve,
                           IScaleProvider scaleProvider,
                           IExpressionProvider expressionProvider,
                           TimeSeriesSpecification timeSeriesSpecification,
                           IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                           IStudyOutputDefinitionCache studyOutputDefinitionCache,
                           IPriceFormatter priceFormatter) : this(updateConditionsDelegate, timeSeriesSpecification, studyCurveObserverRegister)
        {
            // Scalar state is copied from the template instead of read from the new curve, so it
            // matches the template until the next Update.
            initializeStudyCurveData(templateStudyCurve, quareviaCurve);
            _studyOutputs = new StudyOutputs(templateStudyCurve._studyOutputs, scaleProvider, expressionProvider, _timeSeriesSpecification, _quareviaCurve, studyOutputDefinitionCache, priceFormatter);
            _conditions = new Conditions(templateStudyCurve._conditions, expressionProvider, _timeSeriesSpecification, _quareviaCurve.Conditions);
        }

        /// <summary>
        /// Shared base for both constructors. The register may be null, but when given it must be
        /// the concrete StudyEngineObjectObserverRegister, because DisableCalculation needs
        /// UnregisterObserver.
        /// </summary>
        private StudyCurve(UpdateConditionsDelegate updateConditionsDelegate, TimeSeriesSpecification timeSeriesSpecification, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
        {
            QUAREVIAUtils.VerifyArgument((studyCurveObserverRegister == null) || (studyCurveObserverRegister is StudyEngineObjectObserverRegister<IStudyCurve>), "studyCurveObserverRegister");

            _updateConditionsDelegate = updateConditionsDelegate;
            _timeSeriesSpecification = timeSeriesSpecification;
            _studyCurveObserverRegister = (StudyEngineObjectObserverRegister<IStudyCurve>)studyCurveObserverRegister;
        }

        private const string ROOT_STUDY_CURVE_TAG = "ROOT_STUDY_CURVE_TAG";

        /// <summary>
        /// Creates new instance of study curve wrapper object.
        /// </summary>
        /// <param name="updateConditionsDelegate">Study curve update notification delegate.</param>
        /// <param name="quareviaCurve">Underlying COM-object.</param>
        /// <param name="scaleProvider">Scale provider.</param>
        /// <param name="expressionProvider">Expression provider.</param>
        /// <param name="timeSeriesSpecification">Time series specification.</param>
        /// <param name="studyCurveObserverRegister">
        /// Study curve observer register to register study curve observer in. 
        /// Study curve observer allows to track study curve changes.
        /// </param>
        /// <param name="studyOutputDefinitionCache">Study engine curve definition cache.</param>
        /// <param name="priceFormatter">Object that helps format price numeric values to be displayed.</param>
        /// <exception cref="ArgumentException"><paramref name="updateConditionsDelegate"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="quareviaCurve"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="scaleProvider"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="expressionProvider"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="timeSeriesSpecification"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="studyOutputDefinitionCache"/> is null.</exception>
        internal static StudyCurve Create(UpdateConditionsDelegate updateConditionsDelegate,
                                          ICQGCurve quareviaCurve,
                                          IScaleProvider scaleProvider,
                                          IExpressionProvider expressionProvider,
                                          TimeSeriesSpecification timeSeriesSpecification,
                                          IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                                          IStudyOutputDefinitionCache studyOutputDefinitionCache,
                                          IPriceFormatter priceFormatter)
        {
            // The observer is attached only after construction, so no output-count event can reach
            // a half-built curve.
            StudyCurve studyCurve = new StudyCurve(updateConditionsDelegate, quareviaCurve, scaleProvider, expressionProvider, timeSeriesSpecification, studyCurveObserverRegister, studyOutputDefinitionCache, priceFormatter);
            studyCurve.createAndRegisterObserver(quareviaCurve);
            return studyCurve;
        }

        /// <summary>
        /// Creates new instance of study curve wrapper object based on a given template and COM-object.
        /// </summary>
        /// <param name="templateStudyCurve">Template study curve to duplicate.</param>
        /// <param name="updateConditionsDelegate">Study curve update notification delegate.</param>
        /// <param name="quareviaCurve">Underlying COM-object.</param>
        /// <param name="scaleProvider">Scale provider.</param>
        /// <param name="expressionProvider">Expression provider.</param>
        /// <param name="timeSeriesSpecification">Time series specification.</param>
        /// <param name="studyCurveObserverRegister">
        /// Study curve observer register to register study curve observer in. 
        /// Study curve observer allows to track study curve changes.
        /// </param>
        /// <param name="studyOutputDefinitionCache">Study engine curve definition cache.</param>
        /// <param name="priceFormatter">Object that helps format price numeric values to be displayed.</param>
        /// <exception cref="ArgumentException"><paramref name="templateStudyCurve"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="updateConditionsDelegate"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="quareviaCurve"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="scaleProvider"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="expressionProvider"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="timeSeriesSpecification"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="studyOutputDefinitionCache"/> is null.</exception>
        internal static StudyCurve Create(StudyCurve templateStudyCurve,
                                          UpdateConditionsDelegate updateConditionsDelegate,
                                          ICQGCurve quareviaCurve,
                                          IScaleProvider scaleProvider,
                                          IExpressionProvider expressionProvider,
                                          TimeSeriesSpecification timeSeriesSpecification,
                                          IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
                                          IStudyOutputDefinitionCache studyOutputDefinitionCache,
                                          IPriceFormatter priceFormatter)
        {
            StudyCurve studyCurve = new StudyCurve(templateStudyCurve, updateConditionsDelegate, quareviaCurve, scaleProvider, expressionProvider, timeSeriesSpecification, studyCurveObserverRegister, studyOutputDefinitionCache, priceFormatter);
            studyCurve.createAndRegisterObserver(quareviaCurve);
            return studyCurve;
        }

        /// <summary>
        /// Gets underlying COM object.
        /// </summary>
        internal ICQGCurve HostedQuareviaCurve { [DebuggerStepThrough] get { return _quareviaCurve; } }

        /// <summary>
        /// Disable calculation for hosted outputs and conditions.
        /// </summary>
        internal void DisableCalculation()
        {
            // After this call the curve no longer observes output-count changes; the register
            // drops its entry and the observer detaches from the curve.
            _studyOutputs.DisableOutputsCalculation(_studyOutputs);
            _conditions.DisableConditionsCalculation(_conditions);
            if ((_studyCurveObserverRegister != null) && (_studyCurveObserver != null))
            {
                // Unsubscribe before unregistering and disposing so no late event runs
                // updateOutputs on a disabled curve.
                _studyCurveObserver.QuareviaStudyOutputCountChanged -= handleQuareviaStudyOutputCountChanged;
                _studyCurveObserverRegister.UnregisterObserver(this);
                _studyCurveObserver.Dispose();
                _studyCurveObserver = null;
                _studyCurveObserverRegister = null;
            }
        }

        /// <summary>
        /// Replaces underlying COM-oject.
        /// </summary>
        /// <param name="quareviaCurve">New COM-object to host.</param>
        /// <param name="timeSeriesSpecification">New time series specification.</param>
        internal void ReplaceHostedQuareviaCurve(ICQGCurve quareviaCurve, TimeSeriesSpecification timeSeriesSpecification)
        {
            _timeSeriesSpecification = timeSeriesSpecification;
            // The specification and the curve are swapped together before the refresh, because the
            // output and condition merges read both fields.
            _quareviaCurve = quareviaCurve;

            if (_studyCurveObserver != null)
            {
                // The observer moves its COM event handler to the new curve; without this,
                // output-count changes would still come from the old curve.
                _studyCurveObserver.ReplaceHostedQuareviaCurve(quareviaCurve);
            }

            updateStudyCurveData();
            updateOutputs();
            // false asks for a full expression refresh, because the hosted curve and specification
            // may have changed.
            updateConditions(false);
        }

        /// <summary>
        /// Updates study curve state.
        /// </summary>
        internal void Update()
        {
            Log.Debug("[StudyCurve.Update] : Updates '{0}' curve.", _name);

            updateStudyCurveData();
            updateOutputs();
            updateConditions(false);
        }

        /// <summary>
        /// Updates conditions state.
        /// </summary>
        internal void UpdateConditions()
        {
            Log.Debug("[StudyCurve.UpdateConditions] : Updates conditions of {0} curve.", _name);

            // true lets the merge refresh expressions only for conditions whose parameters
            // changed.
            updateConditions(true);
        }

        /// <summary>
        /// Updates expressions.
        /// </summary>
        /// <param name="timeSeriesSpecification">TimeSeriesSpecification.</param>
        internal void UpdateExpressions(TimeSeriesSpecification timeSeriesSpecification)
        {
            Log.Debug("[StudyCurve.UpdateExpressions] : Updates expressions of {0} curve.", _name);

            _timeSeriesSpecification = timeSeriesSpecification;
            updateOutputs();
            updateConditions(false);
        }

        /// <summary>
        /// Set shape index for the specified condition.
        /// </summary>
        /// <param name="conditionName">Name of condition to set shape index.</param>
        /// <param name="shapeIndex">Index of a shape (value from 0 to 8).</param>
        internal void SetConditionShapeIndex(string conditionName, int shapeIndex)
        {
            Condition condition = (Condition)_conditions.Find(conditionName);
            QUAREVIAUtils.Verify(condition != null, "Not existing condition name {0} is provided.", conditionName);

            try
            {
                // shapeIndex is passed unchecked; the documented range is 0 to 8.
                condition.HostedQuareviaCondition.SetDisplaySymbol(shapeIndex);
                ReplaceConditions(_conditions);
            }
            catch (COMException exception)
            {
                Log.Error(exception, "[StudyCurve.SetConditionShapeIndex] : {0}.", "Failed to set condition shape index.");
                throw new StudyEngineException("Failed to set condition shape index.", exception);
            }
        }

        /// <summary>
        /// Suspends notification about curve modifications.
        /// </summary>
        internal void SuspendUpdateNotification()
        {
            if (_studyCurveObserver != null)
            {
                _studyCurveObserver.SuspendUpdateNotification();
            }
        }

        /// <summary>
        /// Resumes notification about curve modifications.
        /// </summary>
        internal void ResumeUpdateNotification()
        {
            if (_studyCurveObserver != null)
            {
                _studyCurveObserver.ResumeUpdateNotification();
            }
        }

        /// <summary>
        /// Runs only when a register was supplied; otherwise the curve has no observer and the
        /// Suspend/Resume calls do nothing.
        /// </summary>
        private void createAndRegisterObserver(ICQGCurve quareviaCurve)
        {
            // Optionally register study curve observer, that allows us to track study curve changes (due to this message from COM object 
            // STUDY_OUTPUT_COUNT_CHANGED handled and the corresponding handler called in STUDY ENGINE internally)
            if (_studyCurveObserverRegister != null)
            {
                _studyCurveObserver = StudyCurveObserver.Create(quareviaCurve);
                _studyCurveObserverRegister.RegisterObserver(this, _studyCurveObserver);
                _studyCurveObserver.QuareviaStudyOutputCountChanged += handleQuareviaStudyOutputCountChanged;
            }
        }

        private void updateConditions(bool updateExpressionOnlyIfParametersChanged)
        {
            // Duplicates are removed on the hosted curve before the merge, so the wrappers never
            // contain two conditions with the same name.
            removeDuplicatedConditions();
            ICQGCollection quareviaConditions = _quareviaCurve.Conditions;
            _conditions.Merge(quareviaConditions, _timeSeriesSpecification, updateExpressionOnlyIfParametersChanged);
        }

        private void removeDuplicatedConditions()
        {
            ICQGCollection quareviaConditions = _quareviaCurve.Conditions;
            // The first condition with a given name wins and the later ones are dropped. Contains
            // is a linear scan, so the cost grows as n squared in the number of conditions.
            List<string> conditionNames = new List<string>();
            List<object> conditions = new List<object>();
            int conditionsCount = quareviaConditions.Count;
            for (int i = 0; i < conditionsCount; ++i)
            {
                ICQGConditionInstance condition = (ICQGConditionInstance)quareviaConditions[i];

                string conditionName = condition.Name;
                if (conditionNames.Contains(conditionName))
                {
                    continue;
                }

                conditions.Add(condition);
                conditionNames.Add(conditionName);
            }
            // The curve is written back only when something was dropped. Example: 5 hosted
            // conditions with 2 repeated names keep 3, which triggers SetConditions. The returned
            // flag is not checked here.
            if (conditionsCount != conditions.Count)
            {
                _quareviaCurve.SetConditions(conditions.ToArray());
            }
        }

        private void updateOutputs()
        {
            _studyOutputs.Merge(_quareviaCurve, _timeSeriesSpecification);
        }

        private void initializeStudyCurveData(ICQGCurve quareviaCurve)
        {
            _quareviaCurve = quareviaCurve;
            updateStudyCurveData();
        }

        private void initializeStudyCurveData(IStudyCurve templateStudyCurve, ICQGCurve quareviaCurve)
        {
            _quareviaCurve = quareviaCurve;

            _name = templateStudyCurve.Name;
            _tag = templateStudyCurve.Tag;
            _isSwitchedOff = templateStudyCurve.IsSwitchedOff;
            _isHidden = templateStudyCurve.IsHidden;
            _color = templateStudyCurve.Color;
            _hasColors = templateStudyCurve.HasColors;
            _canAddCondition = templateStudyCurve.CanAddCondition;
            _canBeUnderlyingForStudy = templateStudyCurve.CanBeUnderlyingForStudy;
        }

        private void handleQuareviaStudyOutputCountChanged(object sender, EventArgs e)
        {
            updateOutputs();
        }

        private void updateStudyCurveData()
        {
            _name = _quareviaCurve.Name;
            _isSwitchedOff = Convert.ToBoolean(_quareviaCurve.SwitchedOff);
            _isHidden = Convert.ToBoolean(_quareviaCurve.Hidden);
            _color = ColorConverter.ConvertToColor(_quareviaCurve.Color);
            _hasColors = Convert.ToBoolean(_quareviaCurve.HasColors);
            _canAddCondition = Convert.ToBoolean(_quareviaCurve.CanAddCondition);
            _canBeUnderlyingForStudy = Convert.ToBoolean(_quareviaCurve.CanBeBaseForStudy);

            updateTag();
        }

        private void updateTag()
        {
            // A curve whose study has a base study is tagged with its own name.
            object baseStudy = ((ICQGStudy)_quareviaCurve.GetStudy()).GetBaseStudy();
            if (baseStudy != null)
            {
                _tag = _quareviaCurve.Name;
                return;
            }

            ICQGCollection studyCurves = ((ICQGStudy)_quareviaCurve.GetStudy()).GetCurves();
            int quareviaCurveCount = studyCurves.Count;
            for (int i = 0; i < quareviaCurveCount; ++i)
            {
                ICQGCurve quareviaCurve = (ICQGCurve)studyCurves[i];

                // A root study curve that can take conditions gets the shared root tag. The match
                // is by name, so this curve matches itself when it allows conditions.
                if ((_quareviaCurve.Name == quareviaCurve.Name) && Convert.ToBoolean(quareviaCurve.CanAddCondition))
                {
                    _tag = ROOT_STUDY_CURVE_TAG;
                    return;
                }
            }

            // Reached when the matching curve does not allow conditions; the name is then used as
            // the tag.
            _tag = _quareviaCurve.Name;
        }
    }
}
