/*
 * Wraps one COM condition instance as a boolean market indicator. The expression base evaluates it
 * under a ConditionExpressionIdentifier built from that COM instance, and ConvertToValue turns
 * each double result into a nullable bool. Display data (type id, name, title, color, shape) and
 * parameters come either from the COM instance or from a template condition.
 * ReplaceHostedQuareviaCondition lets the owning collection swap in a new COM instance while
 * keeping this object.
 */
using System;
using System.Diagnostics;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;
using Color = System.Drawing.Color;

namespace QUAREVIA.Market.Service.StudyEngine
{
	[DebuggerDisplay( "{Name}" )]
	internal sealed class Condition : ExpressionBase< bool >, ICondition, IMarketIndicator< bool? > {

		// Data
		private	Guid					_typeId;
		private	string					_name;
		private	string					_title;
		private	Color					_color;
		private	int						_shapeIndex;
		private	ICQGConditionInstance	_quareviaCondition;
		private	Parameters				_parameters;
		/// <summary>
		/// The COM collection the hosted condition came from; it is replaced together with
		/// _quareviaCondition.
		/// </summary>
		private	ICQGCollection			_quareviaConditions;

		// Construction
		public Condition( ICQGCollection quareviaConditions,
						  ICQGConditionInstance quareviaCondition,
						  IExpressionProvider expressionProvider,
						  TimeSeriesSpecification timeSeriesSpecification )
			: base( expressionProvider, timeSeriesSpecification, new ConditionExpressionIdentifier( quareviaCondition ) ) {
			initializeConditionData( quareviaCondition );
			_quareviaConditions	= quareviaConditions;
		}

		/// <summary>
		/// Display data and parameters come from the template; only the COM handle and expression
		/// identifier come from quareviaCondition.
		/// </summary>
		public Condition( ICondition templateCondition,
						  ICQGCollection quareviaConditions,
						  ICQGConditionInstance quareviaCondition,
						  IExpressionProvider expressionProvider,
						  TimeSeriesSpecification timeSeriesSpecification )
			: base( expressionProvider, timeSeriesSpecification, new ConditionExpressionIdentifier( quareviaCondition ) ) {
			initializeConditionData( templateCondition, quareviaCondition );
			_quareviaConditions	= quareviaConditions;
		}

		#region ICondition

		public	Guid	TypeId
		{
			[DebuggerStepThrough]
			get { return _typeId; }
		}

		public	string	Name
		{
			[DebuggerStepThrough]
			get { return _name; }
		}

		public	string	Title
		{
			[DebuggerStepThrough]
			get { return _title; }
		}

		public	Color	Color
		{
			[DebuggerStepThrough]
			get { return _color; }
		}

		public	int		ShapeIndex
		{
			[DebuggerStepThrough]
			get { return _shapeIndex; }
		}

		public Parameters GetParametersSnapshot() {
			return _parameters.Clone();
		}

		#endregion

		#region ExpressionBase

		/// <summary>
		/// Null stays null; any non-zero value maps to true and zero maps to false. For example,
		/// 1.0 and -2.5 give true, and 0.0 gives false.
		/// </summary>
		protected override bool? ConvertToValue( double? doubleValue ) {
			if ( !doubleValue.HasValue ) {
				return null;
			}
			return Convert.ToBoolean( doubleValue.Value );
		}

		#endregion

		#region Internal methods

		internal ICQGConditionInstance HostedQuareviaCondition => _quareviaCondition;

		internal void ReplaceHostedQuareviaCondition( ICQGCollection quareviaConditions,
												 ICQGConditionInstance quareviaCondition,
												 TimeSeriesSpecification timeSeriesSpecification,
												 bool updateExpressionOnlyIfParametersChanged ) {
			// Captured before initializeConditionData overwrites _parameters, so the old and new
			// parameter sets can be compared.
			Parameters	previousParameters	= _parameters;
			// All display data is re-read from the new COM instance, including any values the
			// template constructor had copied from a template.
			initializeConditionData( quareviaCondition );
			// With the flag false, the expression is always rebuilt. With it true, the expression
			// is rebuilt only when the parameter content differs, so unchanged parameters on a new
			// COM instance keep the current expression.
			if ( !updateExpressionOnlyIfParametersChanged || !previousParameters.CompareContent( _parameters ) ) {
				ReplaceExpression( new ConditionExpressionIdentifier( quareviaCondition ), timeSeriesSpecification );
			}
			_quareviaConditions	= quareviaConditions;
		}

		#endregion

		#region Implementation

		private void initializeConditionData( ICQGConditionInstance quareviaCondition ) {
			_quareviaCondition	= quareviaCondition;
			// The GUID string is parsed here, and a string the Guid constructor cannot parse
			// throws FormatException.
			_typeId			= new Guid( quareviaCondition.GUID );
			_name			= quareviaCondition.Name;
			_title			= quareviaCondition.Title;
			_color			= ColorConverter.ConvertToColor( quareviaCondition.Color );
			_shapeIndex		= quareviaCondition.DisplaySymbol;
			_parameters		= AOObjectsConverter.CreateParameterCollection( quareviaCondition.GetParameters() );
		}

		private void initializeConditionData( ICondition templateCondition, ICQGConditionInstance quareviaCondition ) {
			// ICondition converts implicitly to IMarketIndicator<bool?>, and type id, name, title
			// and color are read through that view.
			IMarketIndicator< bool? >	templateIndicator	= templateCondition;

			_quareviaCondition	= quareviaCondition;
			_typeId			= templateIndicator.TypeId;
			_name			= templateIndicator.Name;
			_title			= templateIndicator.Title;
			_color			= templateIndicator.Color;
			_shapeIndex		= templateCondition.ShapeIndex;
			// Parameters come from the template's snapshot, so the new COM instance's own
			// parameters are not read here.
			_parameters		= templateCondition.GetParametersSnapshot();
		}

		#endregion

	}
}
