#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Options.Domain.Data
{
	#region UnderlyingStudyPropertyNames

	/// <summary>
	/// FullList holds both names, in declaration order. A new constant must also be added to
	/// FullList, or code that iterates FullList will skip it.
	/// </summary>
	public static class UnderlyingStudyPropertyNames
	{
		#region Underlying Price

		/// <summary>
		/// Defines the property name for the UnderlyingPrice property of the metadata study.
		/// </summary>
		public const String UNDERLYING_PRICE_PROPERTY_NAME = "UnderlyingPrice";

		#endregion UnderlyingPrice
                                                                                
		#region Coherent Underlying Price

		/// <summary>
		/// Defines the property name for the CoherentUnderlyingPrice property of the metadata study.
		/// </summary>
		public const String COHERENT_UNDERLYING_PRICE_PROPERTY_NAME = "CoherentUnderlyingPrice";

		#endregion CoherentUnderlyingPrice
																	
		#region Full List

		/// <summary>
		/// Lists all the property names defined in this class.
		/// </summary>
		public static ReadOnlyCollection<string> FullList = new ReadOnlyCollection<string>(
			new string[] {
				UNDERLYING_PRICE_PROPERTY_NAME,
				COHERENT_UNDERLYING_PRICE_PROPERTY_NAME,
				} );

		#endregion Full List
	}
	#endregion
}
