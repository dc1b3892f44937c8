#region Using Directives

using System;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Holds all the study type UIDs.
	/// </summary>
	public static class StudyTypeId
	{
		/// <summary>
		/// Moving average study.
		/// </summary>
		public static readonly Guid MaStudyTypeId = new Guid("dea857b7-e031-11d1-b1cd-0000c0d9bde9");
		/// <summary>
		/// Bar study.
		/// </summary>
		public static readonly Guid BarStudyTypeId = new Guid("dea858a2-e031-11d1-b1cd-0000c0d9bde9");
		/// <summary>
		/// Analog study.
		/// </summary>
		public static readonly Guid AnalogStudyTypeId = new Guid("dea85776-e031-11d1-b1cd-0000c0d9bde9");

		/// <summary>
		/// Order fills study
		/// </summary>
		public static readonly Guid OrderFillsStudyTypeId = new Guid("da57ccce-d2e5-412e-9740-be7fd2aea1e4");

		/// <summary>
		/// Order fill quantity study
		/// </summary>
		public static readonly Guid OrderFillQtyStudyTypeId = new Guid("a466e0f0-00d6-4764-bbb3-b48c0ef71235");

		/// <summary>
		/// Aggressive fill quantity
		/// </summary>
		public static readonly Guid AggressiveFillQtyStudyTypeId = new Guid("453c24bf-7b23-4893-9a8b-86dd201ac39f");

		/// <summary>
		/// Passive fill quantity
		/// </summary>
		public static readonly Guid PassiveFillQtyStudyTypeId = new Guid("7e200301-ece8-4acc-aac0-65364a280827");

		/// <summary>
		/// Order fill average price
		/// </summary>
		public static readonly Guid OrderAverageFillPriceStudyTypeId = new Guid("b25a31d2-5507-4dec-a315-ab23a89b8579");
		
		/// <summary>
		///  Order fraction of interval volume
		/// </summary>
		public static readonly Guid OrderFracOfDailyVolumeStudyTypeId = new Guid("466e71f0-9b72-4d87-8744-7a9e0bcf9828");

		/// <summary>
		/// Tca arrival ask price study
		/// </summary>
		public static readonly Guid TcaArrivalAskPxStudyTypeId = new Guid("122a542c-cf27-4d44-9f8b-7d3c98b5fecd");

		/// <summary>
		/// Tca arrival bid price study
		/// </summary>
		public static readonly Guid TcaArrivalBidPxStudyTypeId = new Guid("538b6619-ae68-44c5-aceb-872b4e2304e2");

		/// <summary>
		/// Tca arrival mid price study
		/// </summary>
		public static readonly Guid TcaArrivalMidPxStudyTypeId = new Guid("e36b55b2-2209-4a3e-9957-94106484b952"); 

		/// <summary>
		/// Tca terminal ask price study
		/// </summary>
		public static readonly Guid TcaTerminalAskPxStudyTypeId = new Guid("d87c8cb7-c16c-49b7-91ee-a1f407209803");
		/// <summary>
		/// Tca terminal bid price study
		/// </summary>
		public static readonly Guid TcaTerminalBidPxStudyTypeId = new Guid("29c78027-3772-491c-9641-a4cf2ec095dc");
		/// <summary>
		/// Tca terminal mid price study
		/// </summary>
		public static readonly Guid TcaTerminalMidPxStudyTypeId = new Guid("2bdf056d-c4ee-4604-9762-7e751ebc6fb8");
		/// <summary>
		/// Tca mid return study
		/// </summary>
		public static readonly Guid TcaMidRetBpsStudyTypeId = new Guid("b1f30e42-06a1-4d24-8bae-56f607e639df");

		/// <summary>
		/// Tca bps spread study
		/// </summary>
		public static readonly Guid TcaSpreadBpsStudyTypeId = new Guid("2e525378-a2e9-4686-8c47-a052cff9869a");

		/// <summary>
		/// Tca currency spread study
		/// </summary>
		public static readonly Guid TcaSpreadCurrStudyTypeId = new Guid("f31e6bcf-1a0e-462e-a5f0-5eddc555ee6b");

		/// <summary>
		/// Tca interval volume study
		/// </summary>
		public static readonly Guid TcaIntervalVolStudyTypeId = new Guid("0f9b33b6-4143-4932-83ad-af2e20d0cb58");

		/// <summary>
		/// Tca interval vwap study
		/// </summary>
		public static readonly Guid TcaIntervalVwapStudyTypeId = new Guid("6629c61b-fb4a-4d3d-b43b-8dfe93e5083e"); 

		/// <summary>
		/// Tca interval volume in limit study
		/// </summary>
		public static readonly Guid TcaIntervalVolInLimitStudyTypeId = new Guid("36da8cbd-995f-4b9b-9aa2-c34f69a0de78");

		/// <summary>
		/// Tca interval vwap in limit study
		/// </summary>
		public static readonly Guid TcaIntervalVwapInLimitStudyTypeId = new Guid("d9f46cd9-c180-4826-b07f-9a471259ecd8");

		/// <summary>
		/// Tca interval twap study
		/// </summary>
		public static readonly Guid TcaIntervalTwapStudyTypeId = new Guid("a6cf24e0-ba0f-4d23-bc6b-6f5c70b44a63");

		/// <summary>
		/// Tca participation rate study
		/// </summary>
		public static readonly Guid TcaParticipationRateStudyTypeId = new Guid("a092bbf8-384c-41e9-b017-4726e28db95d");

		/// <summary>
		/// Tca arrival mid slippage bps study
		/// </summary>
		public static readonly Guid TcaArrivalMidSlipBpsStudyTypeId = new Guid("e7364e85-68d8-4804-b0ba-3ca48b1a91ec");

		/// <summary>
		/// Tca VWAP slippage bps study
		/// </summary>
		public static readonly Guid TcaVwapSlipBpsStudyTypeId = new Guid("b3926be2-587c-4dd9-8112-46e59fa35c59");
		
		/// <summary>
		/// Multi Bar Chart study
		/// </summary>
		public static readonly Guid MbfChartTypeId = new Guid("0e534a63-f700-4dc6-8eb8-83c0a1efa8c8");

		/// <summary>
		/// Tca metric study
		/// </summary>
		public static readonly Guid TcaMetricStudyTypeId = new Guid("e7f9d9b1-29d9-442e-bbe9-340aa2d2c103");
	}
}
