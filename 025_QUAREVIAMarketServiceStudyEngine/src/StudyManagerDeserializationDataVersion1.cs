/*
 * Version 1 counterpart of the deserialization data: the same study manager, extended data and
 * base-expression symbol, plus a flag saying whether study compatibility must be checked.
 */
using System.Collections.Generic;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngine.Expression;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{

	// StudyManagerDeserializationDataVersion1
	internal sealed class StudyManagerDeserializationDataVersion1 : IStudyManagerDeserializationData {

		// Data
		private readonly	SymbolExpressionIdentifier	_baseExpressionIdentifier;

		// Construction
		public StudyManagerDeserializationDataVersion1( ICQGStudyManager quareviaStudyManager,
														IList< StudyExtendedData > studiesExtendedData,
														bool needToCheckStudyCompatibility ) {
			// Construction fails through VerifyArgument when BaseSymbol holds no expression,
			// before any property is set.
			var	quareviaBaseExpression	= (ICQGExpression)quareviaStudyManager.BaseSymbol;
			QUAREVIAUtils.VerifyArgument( quareviaBaseExpression != null, "The study manager base expression is not set." );

			_baseExpressionIdentifier	= new SymbolExpressionIdentifier( quareviaBaseExpression );
			QuareviaStudyManager				= quareviaStudyManager;
			StudiesExtendedData			= studiesExtendedData;
			NeedToCheckStudyCompatibility = needToCheckStudyCompatibility;
		}

		#region IStudyManagerDeserializationData

		public	string					Symbol => _baseExpressionIdentifier.Id;
		public	ICQGStudyManager		QuareviaStudyManager { get; }
		public	IList< StudyExtendedData > StudiesExtendedData { get; }
		/// <summary>
		/// Passed through unchanged from the constructor; this class does not act on the flag
		/// itself.
		/// </summary>
		public	bool					NeedToCheckStudyCompatibility { get; }

		#endregion

	}
}
