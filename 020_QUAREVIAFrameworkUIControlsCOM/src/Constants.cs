/*
 * Holds the GUID strings that the COM attributes use as the fixed identities of the exposed
 * interfaces and enum.
 */
using System;

namespace QUAREVIA.Framework.UI.Controls.COM
{
	internal static class Constants
	{
		public static class Guids
		{
			public const String IColorPicker = "7303C5A0-18CB-4d19-A696-9D5420D8484B";
			public const String IColorPickerControlEvents = "AC8FEEAB-39F8-4a8f-B207-96C7F06BB52A";
#pragma warning disable SA1202
			public const String ColorPickerItems = "995E4352-6D2B-4a6a-97F0-16ABEECAAD54";
#pragma warning restore SA1202
		}
	}
}
