/*
 * Builds the text pieces of a query statement from typed options. Each Get*Statement method turns
 * one option into a keyword clause such as "Interval", "Range", "Sessions" or "Filter", and often
 * returns an empty string when the option is at its default so the caller can leave it out. Flag
 * enums go through one generic toString helper. It walks a per-enum list of single flags, built
 * once in the static constructor, and a predicate decides whether each listed flag counts as set.
 * The lists are only read after the static constructor, and no method keeps per-call state.
 */
using System;
using System.Collections.Generic;
using System.Text;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;
using QUAREVIA.Framework.Service.CdpClientContract.Datasources;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using System.Globalization;

namespace QUAREVIA.Framework.Service.CdpClient
{
	internal static class CdpQueryUtility
	{
		/// <summary>
		/// The format is month/day/year with 24-hour time and no seconds, so GetTimeRangeStatement
		/// drops any seconds. It is paired with the invariant culture so '/' and ':' stay literal
		/// under any locale.
		/// </summary>
		internal const string DATE_TIME_FORMAT = "MM/dd/yyyy HH:mm";
		private static readonly IList<TickFilters> _supportedTickFilters;
		private static readonly IList<SessionFlags> _supportedSessionFlags;
		private static readonly IList<LabelAttributes> _supportedLabelAttributes;
		private static readonly IList<SystemInfoIds> _supportedSysInfoIds;
		private static readonly IList<TickAttributes> _supportedTickAttributes;
		private static readonly IList<DomValueId> _supportedDomValueIds;
		private static readonly IList<TickInfo> _supportedTickInfoValues;
		private static readonly IList<InstrumentAttributes> _supportedInstrumentAttributes;


		/// <summary>
		/// Runs once, before the class is first used. Each list starts as every value of its enum
		/// and is pruned so toString sees only single flags. Under the containment test (first
		/// &amp; second) == first, a zero value matches every input, and a combined value matches
		/// whenever all its bits are set, so either one would add an extra name to the output.
		/// SystemInfoIds is the only list kept whole, so every one of its values goes to the
		/// predicate.
		/// </summary>
		static CdpQueryUtility()
		{
			_supportedTickFilters = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<TickFilters>();
			_supportedTickFilters.Remove(TickFilters.None); //don't need None because it has different semantics
			_supportedSessionFlags = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<SessionFlags>();
			_supportedSessionFlags.Remove(SessionFlags.None); //don't need None because it has different semantics
			_supportedLabelAttributes = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<LabelAttributes>();
			_supportedLabelAttributes.Remove(LabelAttributes.None);//don't need None because it has different semantics
			_supportedLabelAttributes.Remove(LabelAttributes.AllExceptDynamic); //don't need AllExceptDynamic because it is combined value
			_supportedLabelAttributes.Remove(LabelAttributes.AllAvailable); //combined value; LabelListRequestMask is a second name of it, so it is listed twice
			_supportedLabelAttributes.Remove(LabelAttributes.LabelListRequestMask);
			_supportedSysInfoIds = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<SystemInfoIds>();
			_supportedTickAttributes = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<TickAttributes>();
			_supportedTickAttributes.Remove(TickAttributes.None);
			_supportedTickAttributes.Remove(TickAttributes.All); //don't need All because it is combined value
			_supportedTickAttributes.Remove(TickAttributes.AllAvailable); //All and AllAvailable share the combined value, listed once for each name
			_supportedDomValueIds = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<DomValueId>();
			_supportedDomValueIds.Remove(DomValueId.None);
			_supportedDomValueIds.Remove(DomValueId.All);//don't need All because it is combined value
			_supportedTickInfoValues = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<TickInfo>();
			_supportedTickInfoValues.Remove(TickInfo.None);
			_supportedTickInfoValues.Remove(TickInfo.All);//don't need All because it is combined value
			_supportedInstrumentAttributes = QUAREVIA.Framework.Core.Utility.EnumUtil.GetValues<InstrumentAttributes>();
			_supportedInstrumentAttributes.Remove(InstrumentAttributes.None);
			_supportedInstrumentAttributes.Remove(InstrumentAttributes.AllExceptSymbol);//don't need AllExceptSymbol because it is combined value
			_supportedInstrumentAttributes.Remove(InstrumentAttributes.AllAvailable);//don't need AllAvailable because it is combined value
		}

		public static string GetTimeIntervalStatement(TimeInterval timeInterval)
		{
			// The interval text comes from TimeInterval's own ToString and, unlike in the overload
			// below, is not quoted.
			return string.Format("Interval {0}", timeInterval);
		}

		public static string GetTimeIntervalStatement(TimeInterval timeInterval, Continuation continuation)
		{
			// Here the interval is rendered with the continuation and wrapped in single quotes.
			return string.Format("Interval '{0}'", timeInterval.ToString(continuation));
		}

		public static string GetTickFiltersStatement(TickFilters tickFilters)
		{
			if (tickFilters == TickFilters.None)
			{
				return string.Empty;
			}

			// Uses the overlap test, so a listed filter is printed when it shares any bit with the
			// input. The separator is empty, so names are joined by spaces only: two set filters A
			// and B give "Filter A B".
			string result = toString(tickFilters, _supportedTickFilters,
									 delegate(TickFilters first, TickFilters second) { return (first & second) !=  TickFilters.None; },
									 string.Empty);
			return string.Format("Filter{0}", result);
		}

		public static string GetSalesConditionStatement(SalesCondition salesCondition)
		{
			if (salesCondition == SalesCondition.All)
			{
				return string.Empty;
			}

			return string.Format("SalesCondition {0}", salesCondition);
		}

		public static string GetDailyBarCloseStatement(string closePriceMode)
		{
			// This clause carries its own leading space, unlike the other statements; a null or
			// empty mode gives an empty string.
			return string.IsNullOrEmpty(closePriceMode) ? string.Empty : string.Format(" dailybarclose '{0}'", closePriceMode);
		}

		public static string GetScaleModeStatement(PriceScale priceScale)
		{
			// A bare price scale is treated as the unindexed scale, index 0.
			return GetScaleModeStatement(new ScaleMode(priceScale), 0);
		}

		public static string GetScaleModeStatement(ScaleMode scaleMode, int index)
		{
			if (scaleMode.IsDefault)
			{
				return string.Empty;
			}
			// An index of 0 or below gives "Scale <mode>". A positive index is written after a
			// colon, so index 2 gives "Scale:2 <mode>". A default scale mode produces nothing at
			// any index.
			return index <= 0 ? string.Format("Scale {0}", scaleMode) : string.Format("Scale:{0} {1}", index, scaleMode);
		}

		public static string GetTimeRangeStatement(QUAREVIA.Framework.Domain.DataContract.ITimeRange timeRange)
		{
			// Both ends are converted from UTC to line time before formatting, so timeRange must
			// hold UTC values. A null timeRange throws on the first property read.
			return string.Format("Range {0}, {1}",
								 TimeConverter.ConvertUtcToLineTime(timeRange.Start).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture),
								 TimeConverter.ConvertUtcToLineTime(timeRange.End).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture));
		}

		public static string GetLookbackRangeStatement(int offset, uint lookbackRange)
		{
			// The offset is negated for output. Offset 0 prints "current"; offset 5 with lookback
			// 10 gives "Range -5, -10"; a negative offset such as -3 prints as "3".
			string offsetStr = (offset == 0) ? "current" : (-offset).ToString();
			return string.Format("Range {0}, -{1}", offsetStr, lookbackRange);
		}

		public static string GetRecalculationModeStatement(RecalculationMode recalculationMode)
		{
			return string.Format("Recalc {0}", recalculationMode);
		}

		public static string GetOptionContextStatement(Guid optionContextId)
		{
			return string.Format("contextguid '{0}'", optionContextId);
		}

		public static string GetNotificationModeStatement(DataUpdateMode dataUpdateMode,
														  NotificationSpecification notificationSpecification)
		{
			// In this overload only Appended suppresses the clause. Every other mode gives
			// lowercase "notify", followed by the specification text when one is given.
			if (dataUpdateMode == DataUpdateMode.Appended)
				return string.Empty;
			return notificationSpecification == null
				? "notify"
				: string.Format("notify {0}", notificationSpecification);
		}

		public static string GetNotificationModeStatement(DataUpdateMode dataUpdateMode)
		{
			// Forwards with NoNotificationMode, so the result is either empty or the bare
			// "Notify".
			return GetNotificationModeStatement(dataUpdateMode, DataUpdateNotificationMode.NoNotificationMode);
		}

		public static string GetNotificationModeStatement(DataUpdateMode dataUpdateMode,
														  DataUpdateNotificationMode dataUpdateNotificationMode)
		{
			// The rule here is the reverse of the first overload: only Always yields a clause, and
			// it is written with a capital N.
			if (dataUpdateMode != DataUpdateMode.Always)
				return string.Empty;
			return dataUpdateNotificationMode == DataUpdateNotificationMode.NoNotificationMode
					   ? "Notify"
					   : string.Format("Notify {0}", dataUpdateNotificationMode);
		}

		public static string GetSessionsStatement(SessionSpecification sessionSpecification)
		{
			// The three parts carry their own spacing: a custom group name ends in a space and the
			// flags part starts with one. A custom group G, filter text F and one flag X give
			// "Sessions \"G\" F X"; a standard group gives "Sessions F X".
			string sessionName = getSessionNameStatement(sessionSpecification.SessionGroup);
			var sessionFilter = getSessionFilterStatement(sessionSpecification.SessionFilter);
			string sessionFlags = getSessionFlagsStatement(sessionSpecification.SessionFlags);
			return string.Format("Sessions {0}{1}{2}", sessionName, sessionFilter, sessionFlags);
		}

		public static string GetLabelAttributesStatement(LabelAttributes labelAttributes)
		{
			// The containment test prints every listed attribute whose bits are all in the input,
			// joined by commas. An input of A|B gives " A, B", with a leading space and no
			// trailing comma; an input with no listed bits gives an empty string. The other
			// comma-joined statements below work the same way.
			return toString(labelAttributes,
							_supportedLabelAttributes,
							(first, second) => ((first & second) == first),
							",");
		}

		public static string GetSystemInfoIdsStatement(SystemInfoIds systemInfoIds)
		{
			// Because this list was never pruned, any zero or combined SystemInfoIds value that
			// passes the containment test is printed too.
			return toString(systemInfoIds,
							_supportedSysInfoIds,
							(first, second) => ((first & second) == first),
							",");
		}

		public static string GetTickAttributesStatement(TickAttributes tickAttributes)
		{
			return toString(tickAttributes,
							_supportedTickAttributes,
							(first, second) => ((first & second) == first),
							",");
		}

		public static string GetDomValueIdsStatement(DomValueId domValueIds)
		{
			return toString(domValueIds,
							_supportedDomValueIds,
							(first, second) => ((first & second) == first),
							",");
		}

		public static string GetContinuationEqualizeStatement(Continuation continuation)
		{
			// Only the EqualizeCloses flag matters, so the result is either the single word or
			// nothing.
			return continuation.EqualizeCloses ? "Equalize" : string.Empty;
		}

		public static string GetTickInfoStatement(TickInfo tickInfoAttributes)
		{
			return toString(tickInfoAttributes,
							_supportedTickInfoValues,
							(first, second) => ((first & second) == first),
							",");
		}

		public static string GetSessionNumberStatement(int sessionNumber)
		{
			return string.Format("session {0}", sessionNumber);
		}

		public static string GetInstrumentAttributesStatement(InstrumentAttributes instrumentAttributes)
		{
			return toString(instrumentAttributes,
							_supportedInstrumentAttributes,
							(first, second) => ((first & second) == first), 
							",");
		}

		public static string GetSymbolStatement(string symbol)
		{
			// Only double quotes are escaped, each with a backslash; no surrounding quotes are
			// added. A null symbol throws a NullReferenceException on Replace.
			return symbol.Replace("\"", "\\\"");
		}

		#region Private Methods

		/// <summary>
		/// Appends " flag" plus the separator for every supported flag the predicate accepts, then
		/// strips the trailing separator. If nothing matches, the buffer is empty and nothing is
		/// stripped.
		/// </summary>
		private static string toString<TFlags>(TFlags flagsToConvert, IEnumerable<TFlags> supportedFlags,
												BinaryPredicate<TFlags> predicate,
												string separator) where TFlags : struct
		{
			StringBuilder buffer = new StringBuilder();
			// Names come out in the order of supportedFlags, not in the bit order of the input.
			foreach (TFlags supportedFlag in supportedFlags)
			{
				if (predicate(supportedFlag, flagsToConvert))
				{
					buffer.AppendFormat(" {0}{1}", supportedFlag, separator);
				}
			}
			// With an empty separator the removal takes zero characters, so space-joined output is
			// left unchanged.
			if (buffer.Length > 0)
				buffer.Remove(buffer.Length - separator.Length, separator.Length);
			return buffer.ToString();
		}

		private static string getSessionNameStatement(SessionGroup sessionGroup)
		{
			// A standard group adds nothing. A custom group is written as a double-quoted name
			// followed by a space.
			if (!sessionGroup.IsQuareviaStandard)
			{
				return string.Format("\"{0}\" ", sessionGroup.GroupName);
			}
			return string.Empty;
		}

		private static string getSessionFilterStatement(SessionFilter sessionFilter)
		{
			return sessionFilter.ToString();
		}

		private static string getSessionFlagsStatement(SessionFlags sessionFlags)
		{
			// Uses the same overlap test and empty separator as the tick filters, so flags come
			// out space-separated with a leading space, and None adds nothing to the Sessions
			// clause.
			return sessionFlags == SessionFlags.None 
				? string.Empty 
				: toString(sessionFlags, _supportedSessionFlags,
                        ((first, second) => ((first & second) != SessionFlags.None)),
                        string.Empty); 
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// first is the listed flag being tested; second is the whole value being rendered.
		/// </summary>
		private delegate bool BinaryPredicate<T>(T first, T second);

		#endregion
	}
}
