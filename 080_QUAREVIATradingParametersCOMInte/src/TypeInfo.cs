/*
 * Holds the COM GUID strings of the interop types as compile-time constants, grouped into nested
 * classes for shared, aggregation and spread types. The class has no access modifier, so it is
 * internal, and ComVisible(false) keeps it out of the exported type library. The values mirror the
 * Guid attributes on the types themselves, so a change to one must be made in both places.
 */
namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// The suppressions cover the nested holder classes and the static holder rule; the class is
	/// static, so it has no instances.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
	[System.Runtime.InteropServices.ComVisible(false)]
	static class TypeInfo
	{
		/// <summary>
		/// Each constant is named after the type whose GUID it holds; for example, IDialog here
		/// equals the Guid attribute on the IDialog interface.
		/// </summary>
		internal static class Guids
		{
			/// <summary>
			/// This string equals the Guid attribute on the ModelType enum.
			/// </summary>
			public const string ModelType = "26846692-B742-4D30-A146-12923C183243";
			public const string IContextHelpEvents = "12E8DA7C-11F1-41AD-A3D7-E4B95F07005F";
			/// <summary>
			/// The lower-case group is kept exactly as it appears in the attribute: Guid parsing
			/// ignores case, but ordinal string comparison does not.
			/// </summary>
			public const string IDialog = "3FAD7A5C-AF9E-4de5-B352-5DF4256E9998";
			public const string IDialogEvents = "7131D2C7-D5D8-4FFD-8856-7E7A08A1E536";
			public const string IExecutionPatternView ="D1EC205A-F1AB-4FF5-AE6E-1804E8ABAA96";
			public const string IExecutionPatternViewEvents = "4512A51A-C8E3-42D6-B3A3-4AA37AA666FF";
			public const string ChromeStyle = "A5F7033F-6F8D-4E17-98D1-291847A4B350";
			public const string FontSize = "2A470FF7-8311-4B5D-8E88-3D2E2F4998A5";
			public const string IDialogManager = "ACB63568-C36C-4FD8-8737-A2E8BFDC4CAA";
			public const string IModel = "64168994-24D1-46E4-A838-0F602001BFC8";
			public const string IModelParameters = "2FEEEA07-C63D-42b2-84C4-8571CBA759DE";
			public const string IModelEnablements = "1C67135C-E525-44DE-A5CA-05FA3AE6415D";
			public const string ValueInterpretation = "C6073B9F-FE02-4063-8811-5B0B2B1F713F";
			public const string HedgeType = "05E3B057-0079-43C8-AC5E-0020C49B96CD";
			public const string UInt32Value = "E8811800-A05C-4692-AF00-BCB1CEFEE42B";
			public const string DecimalValue = "990CAC83-5C01-420F-B4D7-E2336AFA1E2C";
			public const string IModelViewEvents = "25E8ED66-BB3E-46B5-910A-2456972C231A";
			public const string IExtendedUIInfo = "E58A0EB0-C80A-45F4-9310-F5785CB11FD3";
			public const string RoundingMode = "17B93EBC-BCD3-4297-9712-32D61A53130B";

			/// <summary>
			/// GUIDs for the types in the Aggregation namespace, including the AggregationLeg
			/// struct and its enums.
			/// </summary>
			internal static class Aggregation
			{
				public const string IAggregationModel = "44ABCEA7-6EB8-4994-A68E-1B3639471599";
				public const string IAggregationModelParameters = "A7672490-A1F2-4CD3-928C-920253452710";
				public const string IAggregationModelSideParameters = "4342EA6E-7249-43BD-90CE-7FEA209CD439";
				public const string IAggregationModelEnablements = "F024A871-E0B5-439D-9133-C37C477211DB";

				public const string AggregationOverfillManagement = "4A7219BE-2CBA-4306-ACA8-EC9BBC596D1C";
				public const string AggregationLeg = "DF5DD9EE-90EE-4734-842C-0033918549C4";
				/// <summary>
				/// Also keeps the attribute's lower-case group.
				/// </summary>
				public const string AggregationLegOrderType = "CD83DAAA-303E-42f9-9A50-BA7C9DA1A814";
			}

			/// <summary>
			/// GUIDs for the types in the Spread namespace, including the SpreadLeg struct and its
			/// mode enums.
			/// </summary>
			internal static class Spread
			{
				public const string ISpreadModel = "A999FA15-F9EA-4EEE-A696-BFC6CC786CD8";
				public const string ISpreadModelParameters = "0D338246-03C5-4C44-83D8-8822C8DAA82D";
				public const string ISpreadModelEnablements = "5616163E-500E-4EFB-94CA-C437D2F9ABF5";

				public const string SpreadOverfillManagement = "B1B9434B-76B0-4909-BE73-827E50DFB4D0";
				public const string SpreadAlignToStrategyLots = "DB96F8DE-9AE3-4FDB-BF8D-869F49E85E02";
				public const string SpreadLeg = "1BC04CAD-15C1-4E5A-8EEF-94B912E76647";
				public const string SpreadLegType = "314D3DFF-2019-4127-80A0-77C975072D5C";
				public const string SpreadLegOrderType = "E6A90FC9-8F2B-4154-8630-5769760F1264";
				public const string SpreadLegReplaceOrderType = "CC20F516-909A-4EBF-A4E2-82E745594894";
				public const string SpreadLegThresholdConditionType = "04F671E1-EFB4-454D-AD02-A5E6C765B50D";
				public const string SpreadFarFromMarketMode = "5D4E9F20-43CA-4B58-8E4D-6659DA04FB38";
				public const string SpreadDomUsageMode = "6A2F2A46-41FC-4C82-80C6-470940A9EB71";
			}
		}
	}
}
