using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Wraps one hosted AO study and keeps cached copies of its name, parameters, curves and hidden
	/// state, plus its place in the study chain.
	/// </summary>
	[DebuggerDisplay(@"{Abbreviation}; IsRootStudy = {IsRootStudy}; IsHidden = {IsHidden}")]
	internal sealed class Study : IStudy
	{
		private ICQGStudy _quareviaStudy;
		private Guid _typeId;
		private Guid _instanceId;
		private bool _isCustom;
		private readonly List<Guid> _customObjectsGuids;
		private bool _isTradingSystem;
		private string _name;
		private string _abbreviation;
		private int _labelNumber;
		private bool _isHidden;
		private object _instanceTag;
		private long _hostedInstanceId;
		private readonly StudyCurves _studyCurves;
		private Study _underlyingStudy;
		private readonly List<IStudy> _derivedStudies;
		private Parameters _parameters;
		private ICQGStudyManager _quareviaStudyManager;
		private TimeSeriesSpecification _timeSeriesSpecification;

		private readonly IScaleProvider _scaleProvider;
		private readonly IExpressionProvider _expressionProvider;
		private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
		private readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;

		/// <summary>
		/// Constructor for study that was given to StudyManager by AO itself.
		/// </summary>
		/// <param name="quareviaStudy">QUAREVIA study</param>
		/// <param name="quareviaStudyManager">QUAREVIA study manager</param>
		/// <param name="scaleProvider">Scales registrator.</param>
		/// <param name="expressionProvider">Expressions registrator.</param>
		/// <param name="timeSeriesSpecification">The Time Series specification.</param>
		/// <param name="studyCurveObserverRegister">The study curve observer register.</param>
		/// <param name="studyOutputDefinitionCache">The Study Output definition cache.</param>
		public Study(ICQGStudy quareviaStudy, ICQGStudyManager quareviaStudyManager
			, IScaleProvider scaleProvider, IExpressionProvider expressionProvider
			, TimeSeriesSpecification timeSeriesSpecification
			, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister
			, IStudyOutputDefinitionCache studyOutputDefinitionCache)
			: this(quareviaStudyManager, scaleProvider, expressionProvider, studyCurveObserverRegister, studyOutputDefinitionCache)
		{
			initializeStudyData(quareviaStudy);
			_timeSeriesSpecification = timeSeriesSpecification;
			_studyCurves = new StudyCurves(scaleProvider, expressionProvider, timeSeriesSpecification
				, quareviaStudy, UpdateConditions, studyCurveObserverRegister, studyOutputDefinitionCache);
		} // end constructor

		/// <summary>
		/// Constructor for deriven study(it's built by means of templateStudy). This study was created by user. 
		/// </summary>
		/// <param name="templateStudy">Study-pattern</param>
		/// <param name="quareviaStudy">QUAREVIA study, hosted by templateStudy</param>
		/// <param name="quareviaStudyManager">QUAREVIA study manager</param>
		/// <param name="scaleProvider">Scales registrator.</param>
		/// <param name="expressionProvider">Expressions registrator.</param>
		/// <param name="timeSeriesSpecification">The Time Series specification.</param>
		/// <param name="studyCurveObserverRegister">The study curve observer register.</param>
		/// <param name="studyOutputDefinitionCache">The Study Output definition cache.</param>
		public Study(Study templateStudy, ICQGStudy quareviaStudy, ICQGStudyManager quareviaStudyManager
			, IScaleProvider scaleProvider, IExpressionProvider expressionProvider
			, TimeSeriesSpecification timeSeriesSpecification
			, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister
			, IStudyOutputDefinitionCache studyOutputDefinitionCache)
			: this(quareviaStudyManager, scaleProvider, expressionProvider, studyCurveObserverRegister, studyOutputDefinitionCache)
		{
			initializeStudyData(templateStudy, quareviaStudy);
			_timeSeriesSpecification = timeSeriesSpecification;
			_studyCurves = new StudyCurves(templateStudy._studyCurves, scaleProvider, expressionProvider, timeSeriesSpecification
				, quareviaStudy, UpdateConditions, studyCurveObserverRegister, studyOutputDefinitionCache);
		} // end constructor

		/// <summary>
		/// Base constructor.
		/// </summary>
		/// <param name="quareviaStudyManager">QUAREVIA study manager</param>
		/// <param name="scaleProvider">Scales registrator.</param>
		/// <param name="expressionProvider">Expressions registrator.</param>
		/// <param name="studyCurveObserverRegister">Is used to register observables of the study curve.</param>
		/// <param name="studyOutputDefinitionCache">The Study Output definition cache.</param>
		private Study(ICQGStudyManager quareviaStudyManager
			, IScaleProvider scaleProvider, IExpressionProvider expressionProvider
			, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister
			, IStudyOutputDefinitionCache studyOutputDefinitionCache)
		{
			_quareviaStudyManager = quareviaStudyManager;
			_scaleProvider = scaleProvider;
			_expressionProvider = expressionProvider;

			_underlyingStudy = null;
			_derivedStudies = new List<IStudy>();
			_customObjectsGuids = new List<Guid>();
			// Each wrapper gets a new instance id, separate from the hosted study's numeric
			// InstanceID kept in _hostedInstanceId.
			_instanceId = Guid.NewGuid();
			_studyCurveObserverRegister = studyCurveObserverRegister;
			_studyOutputDefinitionCache = studyOutputDefinitionCache;
		} // end constructor

		#region Implementation of IStudy
		public Guid TypeId
		{
			[DebuggerStepThrough]
			get { return _typeId; }
		} // end property

		public bool IsCustomStudy
		{
			[DebuggerStepThrough]
			get { return _isCustom; }
		} // end property

		public bool IsCustomTradingSystem
		{
			[DebuggerStepThrough]
			get { return _isTradingSystem; }
		} // end property

		public Guid InstanceId
		{
			[DebuggerStepThrough]
			get { return _instanceId; }
			[DebuggerStepThrough]
			internal set { _instanceId = value; }
		} // end property

		public string Name
		{
			[DebuggerStepThrough]
			get { return _name; }
		} // end property

		public string Abbreviation
		{
			[DebuggerStepThrough]
			get { return _abbreviation; }
		} // end property

		public int LabelNumber
		{
			[DebuggerStepThrough]
			get { return _labelNumber; }

			// Writes through to the hosted study, then refreshes all cached state so that the
			// getter returns the value AO actually kept.
			set
			{
				_quareviaStudy.SetLabelNumber(value);
				UpdateSelf();
			}
		} // end property

		public bool IsHidden
		{
			[DebuggerStepThrough]
			get { return _isHidden; }
		} // end property

		public object Tag
		{
			[DebuggerStepThrough]
			get { return _instanceTag; }
			[DebuggerStepThrough]
			set { _instanceTag = value; }
		} // end property

		/// <summary>
		/// A study counts as root exactly when it has no underlying study.
		/// </summary>
		public bool IsRootStudy
		{
			[DebuggerStepThrough]
			get { return _underlyingStudy == null; }
		} // end property

		public IStudy UnderlyingStudy
		{
			[DebuggerStepThrough]
			get { return _underlyingStudy; }
		} // end property

		public ReadOnlyCollection<IStudy> DerivedStudies
		{
			[DebuggerStepThrough]
			get { return _derivedStudies.AsReadOnly(); }
		} // end property

		public IStudyCurves Curves
		{
			[DebuggerStepThrough]
			get { return _studyCurves; }
		} // end property

		public IEnumerable<Guid> GetCustomObjectsTypeIds()
		{
			return _customObjectsGuids;
		} // end method

		/// <summary>
		/// Returns a clone, so callers cannot change the cached parameters.
		/// </summary>
		public Parameters GetParametersSnapshot()
		{
			return _parameters.Clone();
		} // end method

		/// <summary>
		/// Curve update notifications are suspended while parameters are pushed and curves rebuilt,
		/// so observers are not notified for every partial change.
		/// </summary>
		public void ApplyParameters(Parameters parameters)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(parameters, "parameters");

			_studyCurves.SuspendStudyCurvesUpdateNotification();

			try
			{
				// Only values that differ from the cached ones are sent. If none differ, nothing is
				// refreshed.
				bool changed = changeHostedStudyParameters(parameters);
				if (changed)
					UpdateSelfAndDerived();
			}
			finally
			{
				_studyCurves.ResumeStudyCurvesUpdateNotification();
			} // end try-finally
		} // end method

		/// <summary>
		/// Refreshes depth first down the chain, so each derived study is updated after its base.
		/// </summary>
		public void UpdateSelfAndDerived()
		{
			UpdateSelf();
			foreach (var derivedStudy in _derivedStudies)
				((Study) derivedStudy).UpdateSelfAndDerived();
		} // end method

		public void UpdateSelf()
		{
			// The hosted study is updated first so that the properties read below are current.
			_quareviaStudy.Update();

			_name = _quareviaStudy.Name;
			_abbreviation = _quareviaStudy.Abbreviation;
			_labelNumber = _quareviaStudy.LabelNumber;

			UpdateHidden();
			_parameters = AOObjectsConverter.CreateParameterCollection(
				_quareviaStudy.GetParameters());
			_studyCurves.ReplaceHostedStudyCurves(
				_quareviaStudy.GetCurves(), UpdateConditions, _scaleProvider, _expressionProvider, _timeSeriesSpecification, _studyCurveObserverRegister,
				_studyOutputDefinitionCache);
			updateCustomObjectsTypeIds();
		} // end method
		#endregion

		#region Internals
		internal bool BelongsToStudyManager
		{
			[DebuggerStepThrough]
			get { return _quareviaStudyManager != null; }
		} // end property

		internal ICQGStudy HostedQuareviaStudy
		{
			[DebuggerStepThrough]
			get { return _quareviaStudy; }
		} // end property

		internal long HostedInstanceId
		{
			[DebuggerStepThrough]
			get { return _hostedInstanceId; }
		} // end property

		/// <summary>
		/// Called by AO, when it decides to replace underlying study.
		/// </summary>
		/// <param name="study">Study managed by CSM service</param>
		/// <returns>true - the study was applied to the underlying study; false - otherwise (see comment inside)</returns>
		internal bool InitializeUnderlyingStudy(Study study)
		{
			// Refuses a base that is already derived from this study, since linking it would close
			// a loop in the chain.
			if (isDerivedStudy(study))
				return false; // it is an impermissible situation because of loop link in study chain

			_underlyingStudy = study;
			study._derivedStudies.Add(this);

			return true;
		} // end method

		/// <summary>
		/// Called by AO when it decides to remove underlying study.
		/// </summary>
		internal void ResetUnderlyingStudy()
		{
			if (_underlyingStudy != null)
			{
				_underlyingStudy._derivedStudies.Remove(this);
				_underlyingStudy = null;
			} // end if
		} // end method

		/// <summary>
		/// Clearing the manager makes BelongsToStudyManager false, and curve calculation stops.
		/// </summary>
		internal void DetachFromStudyManager()
		{
			_quareviaStudyManager = null;
			_studyCurves.DisableCurvesCalculation();
		} // end method

		internal void ReplaceHostedQuareviaStudy(ICQGStudy quareviaStudy, ICQGStudyManager quareviaStudyManager, TimeSeriesSpecification timeSeriesSpecification)
		{
			quareviaStudy.Update();
			_timeSeriesSpecification = timeSeriesSpecification;
			_quareviaStudyManager = quareviaStudyManager;

			// A root study takes all of its data from the new AO study.
			if (IsRootStudy)
			{
				initializeStudyData(quareviaStudy);
				_studyCurves.ReplaceHostedStudyCurves(_quareviaStudy.GetCurves(), UpdateConditions, _scaleProvider, _expressionProvider, timeSeriesSpecification, _studyCurveObserverRegister, _studyOutputDefinitionCache);
				// Now study should initialize from AO-created AutomationLib.ICQGStudy instance.
				updateCustomObjectsTypeIds();
				return;
			} // end if

			// Now study should initialize from study-pattern.
			validateStudyTypeId(quareviaStudy);
			// A derived study keeps its type data, name and abbreviation. Only the hosted
			// instance, parameters, curves and hidden state are refreshed, after the type id is
			// checked.
			_quareviaStudy = quareviaStudy;
			_parameters = AOObjectsConverter.CreateParameterCollection(
				_quareviaStudy.GetParameters());

			_hostedInstanceId = _quareviaStudy.InstanceID;
			_studyCurves.ReplaceHostedStudyCurves(_quareviaStudy.GetCurves(), UpdateConditions, _scaleProvider, _expressionProvider, timeSeriesSpecification, _studyCurveObserverRegister, _studyOutputDefinitionCache);
			UpdateHidden();
			updateCustomObjectsTypeIds();
		} // end method

		internal void UpdateConditions()
		{
			_quareviaStudy.Update();
			_studyCurves.UpdateConditions();
		} // end method

		internal void UpdateExpressions(TimeSeriesSpecification timeSeriesSpecification)
		{
			_timeSeriesSpecification = timeSeriesSpecification;
			_quareviaStudy.Update();
			_studyCurves.UpdateExpressions(timeSeriesSpecification);
		} // end method

		internal void UpdateHidden()
		{
			var studyDefinition = _quareviaStudy.GetStudyDefinition();
			// Hidden when the definition is hidden or when the hosted study is marked deleted.
			_isHidden = Convert.ToBoolean(studyDefinition.Hidden) || Convert.ToBoolean(_quareviaStudy.Deleted);
		} // end method
		#endregion

		#region Privates
		private void initializeStudyData(ICQGStudy quareviaStudy)
		{
			_quareviaStudy = quareviaStudy;
			var studyDefinition = quareviaStudy.GetStudyDefinition();

			_typeId = AOUtils.GetStudyTypeId(studyDefinition);
			_isCustom = AOUtils.IsCustom(studyDefinition);
			_isTradingSystem = AOUtils.IsTradingSystem(studyDefinition);
			_name = _quareviaStudy.Name;
			_abbreviation = _quareviaStudy.Abbreviation;
			_labelNumber = _quareviaStudy.LabelNumber;
			_hostedInstanceId = _quareviaStudy.InstanceID;
			_parameters = AOObjectsConverter.CreateParameterCollection(_quareviaStudy.GetParameters());
			UpdateHidden();
		} // end method

		/// <summary>
		/// Copies the descriptive data from the template but keeps the new hosted study's own
		/// numeric instance id.
		/// </summary>
		private void initializeStudyData(IStudy templateStudy, ICQGStudy quareviaStudy)
		{
			_quareviaStudy = quareviaStudy;
			_hostedInstanceId = _quareviaStudy.InstanceID;

			_typeId = templateStudy.TypeId;
			_isCustom = templateStudy.IsCustomStudy;
			_isTradingSystem = templateStudy.IsCustomTradingSystem;
			_name = templateStudy.Name;
			_abbreviation = templateStudy.Abbreviation;
			_labelNumber = templateStudy.LabelNumber;
			_parameters = templateStudy.GetParametersSnapshot();
			_isHidden = templateStudy.IsHidden;
		} // end method

		/// <summary>
		/// Walks the chain from the given study toward the root. It returns true when this study is
		/// somewhere below it.
		/// </summary>
		private bool isDerivedStudy(IStudy study)
		{
			var underlyingStudy = study.UnderlyingStudy;

			while (underlyingStudy != null)
			{
				if (this == underlyingStudy)
					return true;

				underlyingStudy = underlyingStudy.UnderlyingStudy;
			} // end while

			return false;
		} // end method

		private void validateStudyTypeId(ICQGStudy quareviaStudy)
		{
			var studyDefinition = quareviaStudy.GetStudyDefinition();

			// A hosted study of a different type is rejected with an exception, so the cached type
			// data never describes another type.
			if (_typeId != new Guid(studyDefinition.GUID))
			{
				string error = string.Format("The instance type id is different. Instance type id - {0}, AO type id - {1}",
					_typeId, studyDefinition.GUID);

				Log.Error("[Study.validateStudyTypeId] : {0}", error);
				throw new StudyEngineException(error);
			} // emd if
		} // end method

		private bool changeHostedStudyParameters(IEnumerable<Parameter> parameters)
		{
			bool changed = false;

			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var newParameter in parameters)
			{
				// Every parameter passed in must already exist in the cached collection under the
				// same name.
				string oldValue = _parameters[newParameter.Name].Value;
				string newValue = newParameter.Value;

				if (oldValue != newValue)
				{
					Log.Debug("[Study.changeHostedStudyParameters] Parameter '{0}' changing from '{1}' to '{2}'.",
						newParameter.Name, oldValue, newValue);

					setHostedStudyParameterValue(newParameter.Name, newValue);
					changed = true;
				} // end if
			} // end foreach

			return changed;
		} // end method

		private void setHostedStudyParameterValue(string parameterName, string parameterValue)
		{
			// A COM failure on one value is logged and skipped. The parameter still counts as
			// changed, so the refresh still happens.
			try
			{
				_quareviaStudy.SetParameterValueAsString(parameterName, parameterValue);
			}
			catch (COMException ex)
			{
				Log.Error(ex, "[Study.setHostedStudyParameterValue] : {0}", "Failed to set parameter value.");
			} // end try-catch
		} // end method

		private void updateCustomObjectsTypeIds()
		{
			// The list is cleared first, so a COM failure leaves it empty instead of holding stale
			// ids.
			_customObjectsGuids.Clear();

			try
			{
				var guids = new string[0];
				// The AO call fills the array through a ref argument. Each entry must be a valid
				// Guid string, or the Guid constructor throws.
				_quareviaStudy.GetDIOComponentGUIDs(ref guids);

				foreach (var guid in guids)
				{
					_customObjectsGuids.Add(new Guid(guid));
				} // end foreach
			}
			catch (COMException ex)
			{
				string error =
					string.Format("Failed to get {0} study custom objects Ids collection.",
						_abbreviation);

				Log.Error(ex, "[Study.updateCustomObjectsTypeIds] : {0}", error);
			} // end try-catch
		} // end method
		#endregion
	} // end class
} // end namespace
