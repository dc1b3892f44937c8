/*
 * Holds an order size with a flag marking it as the default, and round-trips both through a bit
 * archive that starts with a version byte. Serialize always writes version 1: the size as a
 * decimal, then the flag. Deserialize reads the version byte first and picks the matching reader,
 * so archives written in either version load.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderSizeManager
{
	internal sealed class OrderSizeData : IArchiveSerializable
	{
		private const byte SERIALIZATION_VERSION = 1;

		public OrderSizeData(decimal orderSize, bool isDefault)
		{
			OrderSize = orderSize;
			IsDefault = isDefault;
		}

		/// <summary>
		/// Builds the object straight from an archive, reading fields in the same order Serialize
		/// wrote them.
		/// </summary>
		public OrderSizeData(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));
			Deserialize(archive);
		}

		public decimal OrderSize { get; private set; }

		public bool IsDefault { get; private set; }

		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[OrderSizeData.Serialize] Version {0}.", SERIALIZATION_VERSION);
			QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		public void Deserialize(IBitReader archive)
		{
			var version = archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				default:
					// For an unknown version, Verify gets a false condition and no fields are
					// read.
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
					break;
			}

			Log.Debug("[OrderSizeData.Deserialize] Version {0}.", version);
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			archive.WriteDecimal(OrderSize);
			archive.WriteBool(IsDefault);
		}

		private void deserializeVersion0(IBitReader archive)
		{
			// Version 0 stored the size as Int32, which widens to decimal without loss.
			OrderSize = archive.ReadInt32();
			IsDefault = archive.ReadBool();
		}

		private void deserializeVersion1(IBitReader archive)
		{
			OrderSize = archive.ReadDecimal();
			IsDefault = archive.ReadBool();
		}
	}
}
