#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Options.Domain.Data
{
	#region InterestRateStudyPropertyNames

	/// <summary>
	/// FullList has exactly one entry. A constant added here must also be added to FullList to be
	/// listed.
	/// </summary>
	public static class InterestRateStudyPropertyNames
	{
		#region Interest Rate

		/// <summary>
		/// Defines the property name for the InterestRate property of the metadata study.
		/// </summary>
		public const string INTEREST_RATE_PROPERTY_NAME = "InterestRate";

		#endregion InterestRate

		#region Full List

		/// <summary>
		/// Lists all the property names defined in this class.
		/// </summary>
		public static ReadOnlyCollection<string> FullList = new ReadOnlyCollection<string>(
			new string[] {
				INTEREST_RATE_PROPERTY_NAME,
				} );

		#endregion Full List
	}

	#endregion
}
