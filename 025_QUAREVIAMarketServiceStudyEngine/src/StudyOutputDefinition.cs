/*
 * Reads an output definition's name and visibility from its COM object once, at construction, and
 * exposes them read-only; a null definition is rejected.
 */
using System;
using System.Diagnostics;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	[DebuggerStepThrough]
	internal sealed class StudyOutputDefinition : IStudyOutputDefinition {

		// Data
		private readonly	string	_outputDefinitionName;
		private readonly	bool	_canBeVisible;

		public StudyOutputDefinition( ICQGOutputDefinition quareviaOutputDefinition ) {
			QUAREVIAUtils.VerifyArgumentNotNull( quareviaOutputDefinition, nameof(quareviaOutputDefinition) );

			_outputDefinitionName	= quareviaOutputDefinition.Name;
			// Later changes to the COM object are not reflected, since both values are stored
			// here.
			_canBeVisible			= Convert.ToBoolean( quareviaOutputDefinition.Visible );
		}

		#region IStudyOutputDefinition

		public	string	Name => _outputDefinitionName;
		public	bool	CanBeVisible => _canBeVisible;

		#endregion

	}
}
