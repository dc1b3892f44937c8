/*
 * Captures a chart setup from a study manager: a wrapped bar build spec plus a relabeled root
 * study object obtained through Clone. From these two objects it derives captions, the root study
 * type id, its appearance parameters and whether any curve accepts conditions. Update and both
 * UpdateFrom overloads first set the underlying objects and then call extractInfo, which
 * recomputes every derived field, so derived fields match the last update. Equality and hashing
 * use the bar build spec and derived values, not the COM study object. COM failures during an
 * update are logged and rethrown as StudyEngineException.
 */
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Market.Service.StudyEngineContract;
using System;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class ChartSpecification : IChartSpecification, IEquatable< IChartSpecification > {

		/// <summary>
		/// Label number set on every root study object this class holds, so all held root studies
		/// carry the same label whichever manager they came from.
		/// </summary>
		private const int ROOT_STUDY_LABEL_NUMBER = 1;

		// Data
		private	ICQGStudy			_quareviaRootStudy;
		private BarBuildSpec		_barBuildSpecification;
		private	string				_shortCaption;
		private	string				_longCaption;
		private	string				_shortCaptionWithConsideredSymbol;
		private	string				_longCaptionWithConsideredSymbol;
		private Guid				_rootStudyTypeId;
		private Parameters			_rootStudyParameters;
		/// <summary>
		/// Set by extractInfo: true when at least one root study curve reports CanAddCondition.
		/// </summary>
		private bool				_areConditionSupported;


		public ChartSpecification( ICQGStudyManager quareviaStudyManager ) {
			Update( quareviaStudyManager );
		}

		/// <summary>
		/// Called only from Clone. It builds the new instance through UpdateFrom, so the clone gets
		/// its own BarBuildSpec wrapper and the object returned by Clone on the source's root
		/// study.
		/// </summary>
		private ChartSpecification( IChartSpecification chartSpecification ) {
			UpdateFrom( chartSpecification );
		}

		#region IChartSpecification

		string IChartSpecification.GetShortCaption( bool toConsiderSymbol ) {
			return toConsiderSymbol	? _shortCaptionWithConsideredSymbol
									: _shortCaption;
		}

		public string GetLongCaption( bool toConsiderSymbol ) {
			return toConsiderSymbol	? _longCaptionWithConsideredSymbol
									: _longCaption;
		}

		Guid IChartSpecification.RootStudyTypeId => _rootStudyTypeId;

		/// <summary>
		/// Reads and writes go straight through to the held bar build spec.
		/// </summary>
		RecalculationMode IChartSpecification.RecalculationMode {
			get {
				return _barBuildSpecification.RecalculationMode;
			}
			set {
				_barBuildSpecification.RecalculationMode = value;
			}
		}

		bool IChartSpecification.AreConditionsSupported => _areConditionSupported;

		/// <summary>
		/// Callers receive the result of Clone on the held spec, not the held instance itself.
		/// </summary>
		IBarBuildSpecification IChartSpecification.BuildBarBuildSpecification() {
			return _barBuildSpecification.Clone();
		}

		/// <summary>
		/// Only a ChartSpecification is accepted here; the Cast helper converts the interface. The
		/// method wraps the source's COM spec in a new BarBuildSpec, takes Clone of the source's
		/// root study, relabels it, then re-derives the fields. Unlike Update, it does not call
		/// RemoveRootStudyConditions.
		/// </summary>
		public void UpdateFrom( IChartSpecification chartSpecification ) {
			ChartSpecification	localSpecification	= QUAREVIAUtils.Cast< IChartSpecification, ChartSpecification >( chartSpecification );
			try {
				_barBuildSpecification	= new BarBuildSpec( localSpecification.QuareviaBarBuildSpec );
				_quareviaRootStudy			= (ICQGStudy)localSpecification.QuareviaRootStudy.Clone();
				_quareviaRootStudy.SetLabelNumber( ROOT_STUDY_LABEL_NUMBER );
				extractInfo();
			}
			catch ( System.Runtime.InteropServices.COMException comException ) {
				Log.Error( comException, "[{0}.UpdateFrom(IChartSpecification)] : {1}", nameof(ChartSpecification), "Failed to update chart specification from chart specification." );
				throw new StudyEngineException( "Failed to update chart specification from chart specification.", comException );
			}
		}

		/// <summary>
		/// Replaces only the bar build spec and keeps the current root study. extractInfo still
		/// runs because the captions are computed from both objects.
		/// </summary>
		public void UpdateFrom( IBarBuildSpecification barBuildSpecification ) {
			var	localSpecification	= QUAREVIAUtils.Cast< IBarBuildSpecification, BarBuildSpec >( barBuildSpecification );
			try {
				_barBuildSpecification	= new BarBuildSpec( localSpecification.HostedQuareviaBarBuildSpecification );
				extractInfo();
			}
			catch ( System.Runtime.InteropServices.COMException comException ) {
				Log.Error( comException, "[{0}.UpdateFrom(IBarBuildSpecification)] : {1}", nameof(ChartSpecification), "Failed to update chart specification from bar build specification." );
				throw new StudyEngineException( "Failed to update chart specification from bar build specification.", comException );
			}
		}

		IChartSpecification IChartSpecification.Clone() {
			return new ChartSpecification( this );
		}

		#endregion

		#region IEquatable<IChartSpecification>

		/// <summary>
		/// Two specs match when their bar build specs are equal, their root study type ids match
		/// and their appearance parameters match by content. Any object that is not a
		/// ChartSpecification, including null, gives false.
		/// </summary>
		public bool Equals( IChartSpecification other ) {
			var	localOther	= other as ChartSpecification;
			if ( localOther == null ) {
				return false;
			}
			if ( this == localOther ) {
				return true;
			}
			return	_barBuildSpecification.Equals( localOther._barBuildSpecification )	&&
					_rootStudyTypeId.Equals( localOther._rootStudyTypeId )				&&
					_rootStudyParameters.CompareContent( localOther._rootStudyParameters, false, true );
		}

		#endregion

		#region Object

		public	override bool		Equals( object obj ) {
			return	Equals( obj as IChartSpecification );
		}

		/// <summary>
		/// The parameters are left out of the hash. This stays consistent with Equals, because any
		/// two equal specs share both hashed fields.
		/// </summary>
		public	override int		GetHashCode() {
			return	HashCodeUtility.hash( HashCodeUtility.hash( HashCodeUtility.SEED, _barBuildSpecification ),
										  _rootStudyTypeId );
		}

		#endregion

		#region Internal methods

		internal ICQGStudy QuareviaRootStudy => _quareviaRootStudy;
		internal ICQGBarBuildSpec QuareviaBarBuildSpec => _barBuildSpecification.HostedQuareviaBarBuildSpecification;

		/// <summary>
		/// A null manager is rejected before the try block, so it surfaces from
		/// VerifyArgumentNotNull rather than as StudyEngineException. Relabeling and condition
		/// removal are applied to the object Clone returned, not to the one GetRootStudy returned.
		/// </summary>
		internal void Update( ICQGStudyManager quareviaStudyManager ) {
			QUAREVIAUtils.VerifyArgumentNotNull( quareviaStudyManager, nameof(quareviaStudyManager) );
			try {
				_barBuildSpecification	= new BarBuildSpec( (ICQGBarBuildSpec)quareviaStudyManager.BarBuildSpec );
				_quareviaRootStudy			= (ICQGStudy)( (ICQGStudy)quareviaStudyManager.GetRootStudy() ).Clone();
				_quareviaRootStudy.SetLabelNumber( ROOT_STUDY_LABEL_NUMBER );

				// extractInfo runs after the conditions are removed, so it reads the study in that
				// state.
				AOUtils.RemoveRootStudyConditions( _quareviaRootStudy );
				extractInfo();
			} catch ( System.Runtime.InteropServices.COMException comException ) {
				Log.Error( comException, "[{0}.Update] : {1}", nameof(ChartSpecification), "Failed to update chart specification." );
				throw new StudyEngineException( "Failed to update chart specification.", comException );
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Must run only after both _barBuildSpecification and _quareviaRootStudy are set. The COM
		/// bar build spec is cast to ICQGChartInfo to obtain four captions: short and long, each
		/// with and without the symbol. Only Appearance-class parameters are kept, and they feed
		/// Equals.
		/// </summary>
		private void extractInfo() {
			ICQGChartInfo	chartInfo	= (ICQGChartInfo)QuareviaBarBuildSpec;

			_shortCaption						= chartInfo.GetShortCaption( QuareviaBarBuildSpec, _quareviaRootStudy );
			_longCaption						= chartInfo.GetLongCaption( QuareviaBarBuildSpec, _quareviaRootStudy );
			_shortCaptionWithConsideredSymbol	= chartInfo.GetShortCaption( QuareviaBarBuildSpec, _quareviaRootStudy, (short)ConsiderSymbolInChartCaption.Yes );
			_longCaptionWithConsideredSymbol	= chartInfo.GetLongCaption( QuareviaBarBuildSpec, _quareviaRootStudy, (short)ConsiderSymbolInChartCaption.Yes );
			_rootStudyTypeId					= AOUtils.GetStudyTypeId( _quareviaRootStudy );
			_rootStudyParameters				= AOObjectsConverter.CreateParameterCollection( _quareviaRootStudy.GetParameters(), ParameterClass.Appearance );
			// Reset first so that a study with no curves, or with none that accepts conditions,
			// reports false. The loop stops at the first curve that does.
			_areConditionSupported				= false;

			ICQGCollection	curves	= _quareviaRootStudy.GetCurves();
			for ( int curveIndex = 0; curveIndex < curves.Count; ++curveIndex ) {
				if ( Convert.ToBoolean( ((ICQGCurve)curves[ curveIndex ]).CanAddCondition ) ) {
					_areConditionSupported = true;
					break;
				}
			}
		}

		#endregion

	}
}
