/*
 * Wraps the hosted study's curve collection as study curves keyed by name. Construction walks the
 * hosted curves in order and builds each wrapper from the same-named template curve when a
 * template collection is given, otherwise builds it fresh. ReplaceHostedStudyCurves later rebinds
 * to a new hosted collection, reusing wrappers whose names still match and disabling the rest. The
 * other internal methods apply one operation to every curve by casting it to StudyCurve, so every
 * item must be of that concrete type.
 */
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Collection of study curves of a hosted study.
	/// </summary>
	internal sealed class StudyCurves : MarketIndicators<IStudyCurve>, IStudyCurves
	{
		#region Private fields

		/// <summary>
		/// Static, so a single formatter instance is shared by all curves created by any
		/// collection.
		/// </summary>
		static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

		/// <summary>
		/// The hosted curve collection currently wrapped; it is set during construction and swapped
		/// by ReplaceHostedStudyCurves.
		/// </summary>
		ICQGCollection _quareviaStudyCurves;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates study curves collection using template curves.
		/// </summary>
		public StudyCurves(IMarketIndicators<IStudyCurve> templateStudyCurves, IScaleProvider scaleProvider, IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification, ICQGStudy quareviaStudy, UpdateConditionsDelegate updateConditionsDelegate, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister, IStudyOutputDefinitionCache studyOutputDefinitionCache)
		{
			initializeCollection(templateStudyCurves, updateConditionsDelegate, scaleProvider, expressionProvider, timeSeriesSpecification, quareviaStudy, studyCurveObserverRegister, studyOutputDefinitionCache);
		}

		/// <summary>
		/// Creates study curves collection.
		/// </summary>
		public StudyCurves(IScaleProvider scaleProvider, IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification, ICQGStudy quareviaStudy, UpdateConditionsDelegate updateConditionsDelegate, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister, IStudyOutputDefinitionCache studyOutputDefinitionCache)
			: this(null, scaleProvider, expressionProvider, timeSeriesSpecification, quareviaStudy, updateConditionsDelegate, studyCurveObserverRegister, studyOutputDefinitionCache)
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Returns the curve with specified tag or null if there is no such curve.
		/// </summary>
		public IStudyCurve GetCurveByTag(string tag)
		{
			// Linear scan in collection order: with duplicate tags the first match wins, and a
			// null tag matches a curve whose tag is null.
			foreach (var curve in this)
			{
				if (curve.Tag == tag)
				{
					return curve;
				}
			}
			return null;
		}
		#endregion

		#region Protected methods

		protected override string GetKeyForItem(IStudyCurve item)
		{
			// Curves are keyed by name, and the replacement step also pairs old and new curves by
			// name.
			return item.Name;
		}
		#endregion

		#region Internal methods

		internal void DisableCurvesCalculation()
		{
			foreach (var curve in this)
			{
				((StudyCurve) curve).DisableCalculation();
			}
		}

		internal void UpdateConditions()
		{
			foreach (var curve in this)
			{
				((StudyCurve) curve).UpdateConditions();
			}
		}

		internal void UpdateExpressions(TimeSeriesSpecification timeSeriesSpecification)
		{
			foreach (var curve in this)
			{
				((StudyCurve) curve).UpdateExpressions(timeSeriesSpecification);
			}
		}

		/// <summary>
		/// Replaces hosted curves; existing curves with matching names are reused, the rest are disabled.
		/// </summary>
		internal void ReplaceHostedStudyCurves(ICQGCollection quareviaStudyCurves, UpdateConditionsDelegate updateConditions, IScaleProvider scaleProvider, IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister, IStudyOutputDefinitionCache studyOutputDefinitionCache)
		{
			_quareviaStudyCurves = quareviaStudyCurves;
			// Snapshot taken before Clear so the old wrappers can still be found and reused.
			var previousCurves = new List<IStudyCurve>(this);
			Clear();
			var curvesCount = _quareviaStudyCurves.Count;
			for (var i = 0; i < curvesCount; ++i)
			{
				var quareviaCurve = (ICQGCurve) _quareviaStudyCurves[i];
				var newCurveName = quareviaCurve.Name;
				// Example: old curves A and B with new hosted curves B and C give B reused, C
				// created, and A disabled after the loop.
				var studyCurve = (StudyCurve) previousCurves.Find(curve => curve.Name == newCurveName);
				if (studyCurve == null)
				{
					studyCurve = StudyCurve.Create(updateConditions, quareviaCurve, scaleProvider, expressionProvider, timeSeriesSpecification, studyCurveObserverRegister, studyOutputDefinitionCache, _priceFormatter);
				}
				else
				{
					studyCurve.ReplaceHostedQuareviaCurve(quareviaCurve, timeSeriesSpecification);
					// Removing the reused curve leaves only the curves to disable, and makes a
					// second hosted curve with the same name get a new wrapper instead of the same
					// one twice.
					previousCurves.Remove(studyCurve);
				}
				base.Add(studyCurve);
			}
			// Curves missing from the new hosted collection stop calculating and are no longer
			// members of this collection.
			foreach (var obsoleteCurve in previousCurves)
			{
				((StudyCurve) obsoleteCurve).DisableCalculation();
			}
		}

		/// <summary>
		/// Pairs with ResumeStudyCurvesUpdateNotification; curves created by a replacement in
		/// between do not receive this suspend call.
		/// </summary>
		internal void SuspendStudyCurvesUpdateNotification()
		{
			foreach (var curve in this)
			{
				((StudyCurve) curve).SuspendUpdateNotification();
			}
		}

		internal void ResumeStudyCurvesUpdateNotification()
		{
			foreach (var curve in this)
			{
				((StudyCurve) curve).ResumeUpdateNotification();
			}
		}
		#endregion

		#region Private methods

		private void initializeCollection(IMarketIndicators<IStudyCurve> templateStudyCurves, UpdateConditionsDelegate updateConditions, IScaleProvider scaleProvider, IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification, ICQGStudy quareviaStudy, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister, IStudyOutputDefinitionCache studyOutputDefinitionCache)
		{
			// The order of the hosted curves sets the order of this collection.
			_quareviaStudyCurves = quareviaStudy.GetCurves();
			var curvesCount = _quareviaStudyCurves.Count;
			for (var i = 0; i < curvesCount; ++i)
			{
				IStudyCurve studyCurve;
				IStudyCurve templateCurve = null;
				var quareviaCurve = (ICQGCurve) _quareviaStudyCurves[i];
				// With no template collection every curve is created fresh; otherwise the template
				// is looked up by the hosted curve's name.
				if (templateStudyCurves != null)
				{
					templateCurve = templateStudyCurves.Find(quareviaCurve.Name);
				}
				if (templateCurve != null)
				{
					studyCurve = StudyCurve.Create((StudyCurve) templateCurve, updateConditions, quareviaCurve, scaleProvider, expressionProvider, timeSeriesSpecification, studyCurveObserverRegister, studyOutputDefinitionCache, _priceFormatter);
				}
				else
				{
					studyCurve = StudyCurve.Create(updateConditions, quareviaCurve, scaleProvider, expressionProvider, timeSeriesSpecification, studyCurveObserverRegister, studyOutputDefinitionCache, _priceFormatter);
				}
				base.Add(studyCurve);
			}
		}
		#endregion
	}
}
