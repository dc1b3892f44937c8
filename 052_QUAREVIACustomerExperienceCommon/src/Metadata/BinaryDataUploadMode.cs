/*
 * Three byte-backed upload modes with NamedEnumConverter attached; BITS is zero and the default,
 * FTSAndBITS names both.
 */
using QUAREVIA.Framework.Domain.Data;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	[TypeConverter(typeof(NamedEnumConverter))]
	public enum BinaryDataUploadMode : byte
	{
		BITS = 0,
		[Description("CE File Transfer Service")]
		CeFTS = 1,
		[Description("CE File Transfer Service and BITS")]
		FTSAndBITS = 2,
	}
}
