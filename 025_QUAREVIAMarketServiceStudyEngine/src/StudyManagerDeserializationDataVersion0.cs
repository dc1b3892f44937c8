/*
 * Carries what is needed to restore a study manager from the version 0 format: the COM study
 * manager, per-study extended data and the symbol of the manager's base expression.
 */
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	// StudyManagerDeserializationDataVersion0
	internal sealed class StudyManagerDeserializationDataVersion0 : IStudyManagerDeserializationData {

		// Data
		private readonly	SymbolExpressionIdentifier	_baseExpressionIdentifier;

		// Construction
		public StudyManagerDeserializationDataVersion0( ICQGStudyManager quareviaStudyManager, IList< StudyExtendedData > studiesExtendedData ) {
			// BaseSymbol must hold a non-null expression; the identifier built from it supplies
			// Symbol.
			var	quareviaBaseExpression	= (ICQGExpression)quareviaStudyManager.BaseSymbol;
			QUAREVIAUtils.VerifyArgument( quareviaBaseExpression != null, "The study manager base expression is not set." );

			_baseExpressionIdentifier	= new SymbolExpressionIdentifier( quareviaBaseExpression );
			QuareviaStudyManager				= quareviaStudyManager;
			StudiesExtendedData			= studiesExtendedData;
		}

		#region IStudyManagerDeserializationData

		public	string				Symbol => _baseExpressionIdentifier.Id;
		public	ICQGStudyManager	QuareviaStudyManager { get; }
		public	IList< StudyExtendedData > StudiesExtendedData { get; }

		#endregion

	}
}
