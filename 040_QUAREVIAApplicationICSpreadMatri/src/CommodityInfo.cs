/*
 * Describes one commodity by symbol, row name, contract type and alias flag. Two lists start empty
 * and are filled after resolution: the tradable contracts with their indexes, and the native
 * strategy suffixes. Equality and hashing look only at the row name and the tradable contracts
 * list.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
	internal sealed class CommodityInfo : IEquatable<CommodityInfo>
	{
		public readonly string CommoditySymbol;
		public readonly string CommodityRowName;
		/// <summary>
		/// The reference is readonly but the contents are not; CommodityInfoResolver fills this
		/// list and the contracts list in place.
		/// </summary>
		public readonly List<string> AllNativeStrategiesSuffixes = new List<string>();
		public readonly ContractTypes ContractType;
		public readonly List<ContractResolutionInfo> TradableContractsInfo = new List<ContractResolutionInfo>();
		public readonly bool IsAlias;

		public CommodityInfo(string commoditySymbol, string commodityRowName, bool isAlias, ContractTypes contractType)
		{
			CommoditySymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(commoditySymbol, "commoditySymbol");
			CommodityRowName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(commodityRowName, "commodityRowName");
			ContractType = contractType;
			IsAlias = isAlias;
		}

		#region IEquatable<CommodityInfo> Members

		/// <summary>
		/// Symbol, contract type, alias flag and strategy suffixes are ignored, so infos that
		/// differ only in those fields compare equal.
		/// </summary>
		public bool Equals(CommodityInfo commodityInfo)
		{
			if (commodityInfo == null)
				return false;

			if (!Equals(CommodityRowName, commodityInfo.CommodityRowName))
				return false;

			if (!ArrayUtil.ArrayListEquals(TradableContractsInfo, commodityInfo.TradableContractsInfo))
				return false;

			return true;
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			return Equals(obj as CommodityInfo);
		}

		/// <summary>
		/// Combines the row name and the contracts list, the same two fields that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, CommodityRowName), TradableContractsInfo);
		}
	}
}
