/*
 * Holds the Condition objects of one COM conditions collection, keyed by condition name and kept
 * in the COM collection's order. Construction creates one Condition per COM instance. When a
 * template collection is given, a Condition copies display data and parameters from the template
 * entry with the same name. Merge re-syncs the collection against a later COM collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AutomationLib;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class Conditions : MarketIndicators< ICondition > {

		// Data
		private readonly	IExpressionProvider	_expressionProvider;

		// Construction
		public Conditions( IExpressionProvider expressionProvider,
						   TimeSeriesSpecification timeSeriesSpecification,
						   ICQGCollection quareviaConditions ) {
			_expressionProvider	= expressionProvider;
			initializeCollection( quareviaConditions, timeSeriesSpecification );
		}

		public Conditions( Conditions templateConditions,
						   IExpressionProvider expressionProvider,
						   TimeSeriesSpecification timeSeriesSpecification,
						   ICQGCollection quareviaConditions ) {
			_expressionProvider	= expressionProvider;
			initializeCollection( templateConditions, quareviaConditions, timeSeriesSpecification );
		}

		/// <summary>
		/// Rebuilds the collection in the order of newQuareviaConditions. Conditions matched by
		/// name keep their object and take the new COM instance; unmatched ones are created;
		/// leftovers are disabled.
		/// </summary>
		public void Merge( ICQGCollection newQuareviaConditions,
						   TimeSeriesSpecification timeSeriesSpecification,
						   bool updateExpressionOnlyIfParametersChanged ) {
			int						newConditionsCount	= newQuareviaConditions.Count;
			// The snapshot is taken before Clear empties this collection; all matches are looked
			// up in this list.
			List< ICondition >		previousConditions	= new List< ICondition >( this );
			Clear();
			for ( int conditionIndex = 0; conditionIndex < newConditionsCount; ++conditionIndex ) {
				var	newQuareviaCondition		= (ICQGConditionInstance)newQuareviaConditions[ conditionIndex ];
				// Names are compared with ordinary string equality, so matching is case-sensitive.
				// Find returns null when nothing matches, and the cast then yields null.
				var	existingCondition	= (Condition)previousConditions.Find( condition => condition.Name == newQuareviaCondition.Name );
				if ( existingCondition != null ) {
					existingCondition.ReplaceHostedQuareviaCondition( newQuareviaConditions, newQuareviaCondition, timeSeriesSpecification, updateExpressionOnlyIfParametersChanged );
					base.Add( existingCondition );
					// Removing the match stops it from being reused for a second entry with the
					// same name and leaves only unmatched conditions to disable. Example: old {A,
					// B} and new {B, C} give B reused, C created and A disabled, in the order B,
					// C.
					previousConditions.Remove( existingCondition );
				}
				else {
					base.Add( new Condition( newQuareviaConditions, newQuareviaCondition, _expressionProvider, timeSeriesSpecification ) );
				}
			}
			DisableConditionsCalculation( previousConditions );
		}

		/// <summary>
		/// Every item must be a Condition; any other ICondition implementation causes an
		/// InvalidCastException.
		/// </summary>
		public void DisableConditionsCalculation( IEnumerable< ICondition > conditions ) {
			foreach ( ICondition condition in conditions ) {
				( (Condition)condition ).DisableCalculation();
			}
		}

		/// <summary>
		/// Names serve as the collection keys, so Contains and the indexer in initializeCollection
		/// look conditions up by name.
		/// </summary>
		protected override string GetKeyForItem( ICondition item ) {
			return item.Name;
		}

		// Implementation

		private void initializeCollection( ICQGCollection quareviaConditions, TimeSeriesSpecification timeSeriesSpecification ) {
			initializeCollection( null, quareviaConditions, timeSeriesSpecification );
		}

		/// <summary>
		/// With templateConditions null, every condition is built from its COM instance alone.
		/// Otherwise a template is used only when one has the same name.
		/// </summary>
		private void initializeCollection( KeyedCollection< string, ICondition > templateConditions,
										   ICQGCollection quareviaConditions,
										   TimeSeriesSpecification timeSeriesSpecification ) {
			for ( int conditionsCount = quareviaConditions.Count, conditionIndex = 0; conditionIndex < conditionsCount; ++conditionIndex ) {
				var			quareviaCondition		= (ICQGConditionInstance)quareviaConditions[ conditionIndex ];
				Condition	condition;
				ICondition	templateCondition	= templateConditions != null && templateConditions.Contains( quareviaCondition.Name )
													? templateConditions[ quareviaCondition.Name ]
													: null;
				if ( templateCondition != null ) {
					condition	= new Condition( templateCondition, quareviaConditions, quareviaCondition, _expressionProvider, timeSeriesSpecification );
				}
				else {
					condition	= new Condition( quareviaConditions, quareviaCondition, _expressionProvider, timeSeriesSpecification );
				}
				base.Add( condition );
			}
		}

	}
}
