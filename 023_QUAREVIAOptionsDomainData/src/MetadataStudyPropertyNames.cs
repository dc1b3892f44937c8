#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Options.Domain.Data
{
	#region MetadataStudyPropertyNames

	/// <summary>
	/// FullList holds all eight names in declaration order. A new constant must also be added to
	/// FullList, or code that iterates FullList will skip it. Only the string values matter at run
	/// time. EXPIRATION_MONTH_PROPERTY_NAME yields "ExpirationMonth" whatever its region label
	/// says.
	/// </summary>
	public static class MetadataStudyPropertyNames
	{
		#region Strategy name

		/// <summary>
		/// Defines the property name for the Strategy name of the metadata study.
		/// </summary>
		public const String STRATEGY_NAME_PROPERTY_NAME = "StrategyName";

		#endregion Strategy name

		#region Full Symbol

		/// <summary>
		/// Defines the property name for the Full Symbol of the metadata study.
		/// </summary>
		public const String FULL_SYMBOL_PROPERTY_NAME = "FullSymbol";

		#endregion  Full Symbol
		#region Commodity Name

		/// <summary>
		/// Defines the property name for the Commodity Name of the metadata study.
		/// </summary>
		public const String COMMODITY_NAME_PROPERTY_NAME = "CommodityName";

		#endregion Commodity Name

		#region Type

		/// <summary>
		/// Defines the property name for the Type of the metadata study.
		/// </summary>
		public const String INSTRUMENT_TYPE_PROPERTY_NAME = "InstrumentType";

		#endregion Type
		
		#region ContractMonth

		/// <summary>
		/// Defines the property name for the ContractMonth of the metadata study.
		/// </summary>
		public const String EXPIRATION_MONTH_PROPERTY_NAME = "ExpirationMonth";

		#endregion ContractMonth

		#region Expiration

		/// <summary>
		/// Defines the property name for the Expiration of the metadata study.
		/// </summary>
		public const String EXPIRATION_PROPERTY_NAME = "Expiration";

		#endregion Expiration

		#region Strike

		/// <summary>
		/// Defines the property name for the Strike of the metadata study.
		/// </summary>
		public const String STRIKE_PROPERTY_NAME = "Strike";

		#endregion Strike

		#region Quantity

		/// <summary>
		/// Defines the property name for the Quantity of the metadata study.
		/// </summary>
		public const String QUANTITY_PROPERTY_NAME = "Quantity";

		#endregion Quantity

		#region Full List

		/// <summary>
		/// Lists all the property names defined in this class.
		/// </summary>
		public static ReadOnlyCollection<string> FullList = new ReadOnlyCollection<string>(
			new string[] {
				STRATEGY_NAME_PROPERTY_NAME,
				FULL_SYMBOL_PROPERTY_NAME,
				COMMODITY_NAME_PROPERTY_NAME,
				INSTRUMENT_TYPE_PROPERTY_NAME,
				EXPIRATION_MONTH_PROPERTY_NAME,
				EXPIRATION_PROPERTY_NAME,
				STRIKE_PROPERTY_NAME,
				QUANTITY_PROPERTY_NAME,
				} );

		#endregion Full List
	}

	#endregion
}
