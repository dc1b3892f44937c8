/*
 * Names an order column, either as one of a fixed set of shared static instances or as a dynamic
 * name made through the public constructor. Equality, hashing and serialization all use the name
 * together with the IsStatic flag, so a dynamic "Symbol" never equals the static Symbol. The
 * archive readers map stored entries back onto the shared instances. CreateFromArchive looks up a
 * freshly read name and flag in the static list, and CreateFromOldArchiveVersion turns the older
 * 1-based index format into an entry of that list.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region OrderEntityType

	public class OrderEntityType : IEquatable<OrderEntityType>
	{
		#region Public members

		/// <summary>
		/// Each predefined entity has isStatic true. The name string, not the field name, is what
		/// is serialized and compared, so AggressiveFillQty is stored as "AggrFillQty".
		/// </summary>
		public static readonly OrderEntityType GatewayOrderId = new OrderEntityType("GatewayOrderId", isStatic: true);
		public static readonly OrderEntityType Symbol = new OrderEntityType("Symbol", isStatic: true);
		public static readonly OrderEntityType Fcm = new OrderEntityType("Fcm", isStatic: true);
		public static readonly OrderEntityType Account = new OrderEntityType("Account", isStatic: true);
		public static readonly OrderEntityType Side = new OrderEntityType("Side", isStatic: true);
		public static readonly OrderEntityType Type = new OrderEntityType("Type", isStatic: true);
		public static readonly OrderEntityType Size = new OrderEntityType("Size", isStatic: true);
		public static readonly OrderEntityType RemainingSize = new OrderEntityType("RemainingSize", isStatic: true);
		public static readonly OrderEntityType Status = new OrderEntityType("Status", isStatic: true);
		public static readonly OrderEntityType Duration = new OrderEntityType("Duration", isStatic: true);
		public static readonly OrderEntityType PlaceTime = new OrderEntityType("PlaceTime", isStatic: true);
		public static readonly OrderEntityType LastFillTime = new OrderEntityType("LastFillTime", isStatic: true);
		public static readonly OrderEntityType AlgoStrategy = new OrderEntityType("AlgoStrategy", isStatic: true);
		public static readonly OrderEntityType OrderFills = new OrderEntityType("OrderFills", isStatic: true);
		public static readonly OrderEntityType OrderFillQty = new OrderEntityType("OrderFillQty", isStatic: true);
		public static readonly OrderEntityType AggressiveFillQty = new OrderEntityType("AggrFillQty", isStatic: true);
		public static readonly OrderEntityType PassiveFillQty = new OrderEntityType("PassFillQty", isStatic: true);
		public static readonly OrderEntityType OrderAverageFillPrice = new OrderEntityType("OrderAverageFillPrice", isStatic: true);
		public static readonly OrderEntityType OrderFracOfDailyVolume = new OrderEntityType("OrderFracOfDailyVolume", isStatic: true);

		public static readonly OrderEntityType TcaArrivalAskPx = new OrderEntityType("TcaArrivalAskPx", isStatic: true);
		public static readonly OrderEntityType TcaArrivalBidPx = new OrderEntityType("TcaArrivalBidPx", isStatic: true);
		public static readonly OrderEntityType TcaArrivalMidPx = new OrderEntityType("TcaArrivalMidPx", isStatic: true);
		public static readonly OrderEntityType TcaTerminalAskPx = new OrderEntityType("TcaTerminalAskPx", isStatic: true);
		public static readonly OrderEntityType TcaTerminalBidPx = new OrderEntityType("TcaTerminalBidPx", isStatic: true);
		public static readonly OrderEntityType TcaTerminalMidPx = new OrderEntityType("TcaTerminalMidPx", isStatic: true);
		public static readonly OrderEntityType TcaMidRetBps = new OrderEntityType("TcaMidRetBps", isStatic: true);
		public static readonly OrderEntityType TcaSpreadBps = new OrderEntityType("TcaSpreadBps", isStatic: true);
		public static readonly OrderEntityType TcaSpreadCurr = new OrderEntityType("TcaSpreadCurr", isStatic: true);
		public static readonly OrderEntityType TcaIntervalVol = new OrderEntityType("TcaIntervalVol", isStatic: true);
		public static readonly OrderEntityType TcaIntervalVwap = new OrderEntityType("TcaIntervalVwap", isStatic: true);
		public static readonly OrderEntityType TcaIntervalVolInLimit = new OrderEntityType("TcaIntervalVolInLimit", isStatic: true);
		public static readonly OrderEntityType TcaIntervalVwapInLimit = new OrderEntityType("TcaIntervalVwapInLimit", isStatic: true);
		public static readonly OrderEntityType TcaIntervalTwap = new OrderEntityType("TcaIntervalTwap", isStatic: true);
		public static readonly OrderEntityType TcaParticipationRate = new OrderEntityType("TcaParticipationRate", isStatic: true);
		public static readonly OrderEntityType TcaArrivalMidSlipBps = new OrderEntityType("TcaArrivalMidSlipBps", isStatic: true);
		public static readonly OrderEntityType TcaVwapSlipBps = new OrderEntityType("TcaVwapSlipBps", isStatic: true);

		public static readonly OrderEntityType SpeculationType = new OrderEntityType("SpeculationType", isStatic: true);
		public static readonly OrderEntityType FillEffect = new OrderEntityType("FillEffect", isStatic: true);

		/// <summary>
		/// Instances made here are always dynamic, so they can share a name with a static entity
		/// without being equal to it.
		/// </summary>
		public OrderEntityType(string orderEntityTypeName)
			: this(orderEntityTypeName, isStatic: false) { }

		/// <summary>
		/// Accepts 1 up to the list's count and returns the entry at index minus one, so 2 gives
		/// Symbol; the order of the list therefore decides what old archived indices mean.
		/// </summary>
		internal static OrderEntityType CreateFromOldArchiveVersion(int index)
		{
			QUAREVIAUtils.VerifyArgumentInRange(index, 1, _staticEntities.Count, "index");
			return _staticEntities[index - 1];
		}

		/// <summary>
		/// Reads the name and flag into a new instance. If the static list holds an equal one, that
		/// shared instance is returned, so references to the static fields still match after a
		/// round trip; otherwise the new instance is returned.
		/// </summary>
		internal static OrderEntityType CreateFromArchive(IBitReader archive)
		{
			var orderEntityType = new OrderEntityType(archive);
			int index = _staticEntities.IndexOf(orderEntityType);
			if (index >= 0)
				return _staticEntities[index];

			return orderEntityType;
		}

		public string OrderEntityTypeName { get; private set; }
		public bool IsStatic { get; private set; }

		public override bool Equals(object obj)
		{
			return Equals(obj as OrderEntityType);
		}

		public override int GetHashCode()
		{
			// Hashes the same two fields that Equals compares, which keeps hashing consistent with
			// equality for use as a dictionary or set key.
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, OrderEntityTypeName), IsStatic);
		}

		public override string ToString()
		{
			return OrderEntityTypeName;
		}

		#region IEquatable<OrderEntityType> Members

		public bool Equals(OrderEntityType other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Name and static flag must both match; object.Equals on two strings compares them
			// ordinally.
			return Equals(OrderEntityTypeName, other.OrderEntityTypeName) && IsStatic == other.IsStatic;
		}

		#endregion

		public static bool operator ==(OrderEntityType left, OrderEntityType right)
		{
			// Two nulls are equal, and a null left side against a non-null right side is not;
			// otherwise Equals decides.
			if (ReferenceEquals(left, right))
				return true;

			if ((object)left == null)
				return false;

			return left.Equals(right);
		}

		public static bool operator !=(OrderEntityType left, OrderEntityType right)
		{
			return !(left == right);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes version byte 0 followed by the name and the static flag, which is the only layout
		/// that deserialize accepts.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[OrderEntityType.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
			QUAREVIAUtils.EnsureArgumentNotNull(archive, "archive");
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
			Log.Debug("[OrderEntityType.Serialize] Finish.");
		}

		void deserialize(IBitReader archive)
		{
			QUAREVIAUtils.EnsureArgumentNotNull(archive, "archive");
			// Only version 0 is read; any other version byte is passed to Verify as a failure, and
			// the fields are not read.
			byte version = archive.ReadByte();
			Log.Debug("[OrderEntityType.deserialize] Start. Version: {0}.", version);
			if (version == 0)
				deserializeVersion0(archive);
			else
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
			Log.Debug("[OrderEntityType.deserialize] Finish.");
		}

		void serializeRecentVersion(IBitWriter archive)
		{
			archive.WriteString(OrderEntityTypeName);
			archive.WriteBool(IsStatic);
		}

		void deserializeVersion0(IBitReader archive)
		{
			OrderEntityTypeName = archive.ReadString();
			IsStatic = archive.ReadBool();
		}

		#endregion

		#region Private members

		private const byte SERIALIZATION_VERSION = 0;

		/// <summary>
		/// Used only by CreateFromArchive, which may replace the result with a shared static
		/// instance.
		/// </summary>
		private OrderEntityType(IBitReader archive)
		{
			deserialize(archive);
		}

		/// <summary>
		/// Rejects a null or empty name; every instance passes through here except those read from
		/// an archive.
		/// </summary>
		private OrderEntityType(string orderEntityTypeName, bool isStatic)
		{
			OrderEntityTypeName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(orderEntityTypeName, "orderEntityTypeName");
			IsStatic = isStatic;
		}

		/// <summary>
		/// Static initializers run in text order, so this list has to stay declared after the
		/// static fields, or it would hold nulls. The order of this list, not the order of the
		/// declarations, gives the 1-based indices of old archives. The three fill-quantity entries
		/// come last, after FillEffect, and old indices keep their meaning only if new entries are
		/// added at the end.
		/// </summary>
		private static readonly List<OrderEntityType> _staticEntities = new List<OrderEntityType>
		{
			GatewayOrderId, Symbol, Fcm, Account, Side, Type, Size, RemainingSize, Status, Duration, PlaceTime,
			LastFillTime, AlgoStrategy, OrderFills, OrderAverageFillPrice, OrderFracOfDailyVolume, TcaArrivalAskPx,
			TcaArrivalBidPx, TcaArrivalMidPx, TcaTerminalAskPx, TcaTerminalBidPx, TcaTerminalMidPx,
			TcaMidRetBps, TcaSpreadBps, TcaSpreadCurr, TcaIntervalVol, TcaIntervalVwap, TcaIntervalVolInLimit,
			TcaIntervalVwapInLimit, TcaIntervalTwap, TcaParticipationRate, TcaArrivalMidSlipBps, TcaVwapSlipBps,
			SpeculationType, FillEffect,
			OrderFillQty, AggressiveFillQty, PassiveFillQty
		};

		#endregion
	}

	#endregion
}
