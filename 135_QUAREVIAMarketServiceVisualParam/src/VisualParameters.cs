/*
 * Bundles up to six independent formatting groups and a list of child parameter sets, and converts
 * them to and from a versioned bit archive. Each group lives in one slot of a fixed array, reached
 * through typed properties, and is written as a presence flag followed by its own data in a fixed
 * order. Deserialize accepts versions 0 to 3, each reading one more section than the previous.
 * Data from older archives therefore leaves later groups and the children untouched. The same
 * archive bytes also carry the object through .NET runtime serialization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using ISerializable = System.Runtime.Serialization.ISerializable;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
	/// <summary>
	///     Contains coloring/formatting information.
	/// </summary>
	[Serializable]
	public sealed class VisualParameters : IArchiveSerializable, ICloneable, ISerializable
	{
		#region VisualParametersGroups enum

		/// <summary>
		/// These values index the _groups array, so their count must match its length of 6. The
		/// archive order is set by Serialize, not by these values.
		/// </summary>
		private enum VisualParametersGroups
		{
			BasicFormatting,
			ConditionalColoring,
			Histogram,
			Heatmap,
			MarketDepthColoring,
			Filtering
		}

		#endregion

		/// <summary>
		///     Initializes a new instance of the <see cref="VisualParameters" /> class.
		/// </summary>
		public VisualParameters()
		{
		}

		/// <summary>
		/// Runtime deserialization rebuilds the object from the byte array written by
		/// GetObjectData. A failure is logged and leaves whatever groups were read before it.
		/// </summary>
		private VisualParameters(SerializationInfo info, StreamingContext streamingContext)
		{
			try
			{
				var archiveBytes = (byte[])info.GetValue("archive", typeof(byte[]));
				Deserialize(new BitReader(archiveBytes));
			}
			catch (Exception exception)
			{
				Log.Error(exception, "[VisualParameters.VisualParameters]: cannot get archive from SerializationInfo");
			}
		}

		public BasicFormattingGroup BasicFormatting
		{
			get { return getGroup<BasicFormattingGroup>(VisualParametersGroups.BasicFormatting); }
			set { setGroup(VisualParametersGroups.BasicFormatting, value); }
		}

		public ConditionalColoringGroup ConditionalColoring
		{
			get { return getGroup<ConditionalColoringGroup>(VisualParametersGroups.ConditionalColoring); }
			set { setGroup(VisualParametersGroups.ConditionalColoring, value); }
		}

		public HistogramGroup Histogram
		{
			get { return getGroup<HistogramGroup>(VisualParametersGroups.Histogram); }
			set { setGroup(VisualParametersGroups.Histogram, value); }
		}

		public HeatmapGroup Heatmap
		{
			get { return getGroup<HeatmapGroup>(VisualParametersGroups.Heatmap); }
			set { setGroup(VisualParametersGroups.Heatmap, value); }
		}

		public MarketDepthColoringGroup MarketDepthColoring
		{
			get { return getGroup<MarketDepthColoringGroup>(VisualParametersGroups.MarketDepthColoring); }
			set { setGroup(VisualParametersGroups.MarketDepthColoring, value); }
		}

		public FilteringGroup Filtering
		{
			get { return getGroup<FilteringGroup>(VisualParametersGroups.Filtering); }
			set { setGroup(VisualParametersGroups.Filtering, value); }
		}

		public IList<VisualParameters> Children
		{
			// Callers get a read-only wrapper, so children are changed by replacing the whole list
			// through the setter.
			[DebuggerStepThrough] get { return _children.AsReadOnly(); }
			set
			{
				// A null list or any null element is rejected before the current children are
				// cleared, so a rejected value leaves the list unchanged.
				QUAREVIAUtils.VerifyArgumentNotNull(value, "ChildVisualParametersList");
				QUAREVIAUtils.VerifyArgument(!value.Contains(null), "Child visual parameters list contains null elements");
				_children.Clear();
				_children.AddRange(value);
			}
		}

		public static bool IsAnyGroupApplied(VisualParameters parameters)
		{
			// True when at least one of the six slots holds a group that is initialized, active
			// and not empty; a null parameter set gives false.
			return parameters != null && Array.Exists(parameters._groups, IsGroupApplied);
		}

		public static bool IsGroupApplied(VisualParametersGroupBase group)
		{
			return group != null && group.IsInitialized && group.IsActive && !group.IsEmpty;
		}

		public static void ResetGroup(VisualParametersGroupBase group)
		{
			if (group != null)
				group.Reset();
		}

		/// <summary>
		///     Merges visual parameters from the source to destination.
		/// </summary>
		public static void MergeParameters(VisualParameters source, VisualParameters destination)
		{
			// Both arguments must be non-null. Each group is copied only when both sides already
			// have it, so groups missing from the destination stay missing.
			BasicFormattingGroup.Merge(source.BasicFormatting, destination.BasicFormatting);

			// Conditional coloring is copied only when its data type matches the destination's, or
			// when the destination's type is still None.
			if (source.ConditionalColoring != null && destination.ConditionalColoring != null
				&& (destination.ConditionalColoring.DataType == source.ConditionalColoring.DataType || destination.ConditionalColoring.DataType == DataType.None))
			{
				destination.ConditionalColoring = VisualParametersGroupBase.Copy(source.ConditionalColoring);
			}

			if (source.Histogram != null && destination.Histogram != null)
				destination.Histogram = VisualParametersGroupBase.Copy(source.Histogram);

			if (source.Heatmap != null && destination.Heatmap != null)
				destination.Heatmap = VisualParametersGroupBase.Copy(source.Heatmap);

			if (source.MarketDepthColoring != null && destination.MarketDepthColoring != null)
				destination.MarketDepthColoring = VisualParametersGroupBase.Copy(source.MarketDepthColoring);

			if (source.Filtering != null && destination.Filtering != null)
			{
				destination.Filtering = VisualParametersGroupBase.Copy(source.Filtering);
				// Filtering metadata is copied together with the group and takes the whole
				// parameter sets as arguments.
				FilteringGroup.CopyMetadata(source, destination);
			}
		}

		/// <summary>
		/// Fills each group not yet initialized from the matching default group and metadata.
		/// defaultParameters may be null, but metadataProvider is dereferenced and must not be.
		/// </summary>
		public void InitializeIfNecessary(VisualParameters defaultParameters, IMetadataProvider metadataProvider)
		{
			initializeParametersIfNecessary<BasicFormattingGroup, IBasicFormattingGroupMetadata, BasicFormattingGroupParameters>(BasicFormatting, defaultParameters == null ? null : defaultParameters.BasicFormatting, metadataProvider.BasicFormattingMetadata);
			initializeParametersIfNecessary<ConditionalColoringGroup, IVisualParametersGroupMetadata<ConditionalColoringGroup, ConditionalColoringGroupParameters>, ConditionalColoringGroupParameters>(ConditionalColoring, defaultParameters == null ? null : defaultParameters.ConditionalColoring, metadataProvider.ConditionalColoringMetadata);
			initializeParametersIfNecessary<FilteringGroup, IFilteringGroupMetadata, FilteringGroupParameters>(Filtering, defaultParameters == null ? null : defaultParameters.Filtering, metadataProvider.FilteringMetadata);
			initializeParametersIfNecessary<HeatmapGroup, IVisualParametersGroupMetadata<HeatmapGroup, HeatmapGroupParameters>, HeatmapGroupParameters>(Heatmap, defaultParameters == null ? null : defaultParameters.Heatmap, metadataProvider.HeatmapMetadata);
			initializeParametersIfNecessary<HistogramGroup, IHistogramGroupMetadata, HistogramGroupParameters>(Histogram, defaultParameters == null ? null : defaultParameters.Histogram, metadataProvider.HistogramMetadata);
			initializeParametersIfNecessary<MarketDepthColoringGroup, IMarketDepthColoringGroupMetadata, MarketDepthColoringParameters>(MarketDepthColoring, defaultParameters == null ? null : defaultParameters.MarketDepthColoring, metadataProvider.MarketDepthColoringGroupMetadata);
		}

		public static bool Equals(VisualParameters firstParameters, VisualParameters secondParameters)
		{
			// Identical references, including two nulls, are equal. Otherwise the groups and then
			// the children are compared slot by slot, in order.
			if (ReferenceEquals(firstParameters, secondParameters))
				return true;
			if (firstParameters == null || secondParameters == null)
				return false;
			return equals(firstParameters._groups, secondParameters._groups) && equals(firstParameters.Children, secondParameters.Children);
		}

		#region IArchiveSerializable Members

		public void Serialize(IBitWriter archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// The layout is a version byte, then six presence-flagged groups in the order below,
			// then the children list; deserializeVersion0 to deserializeVersion3 read the same
			// order.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeGroup(archive, BasicFormatting);
			serializeGroup(archive, ConditionalColoring);
			serializeGroup(archive, Histogram);
			serializeGroup(archive, Heatmap);
			serializeGroup(archive, MarketDepthColoring);
			serializeGroup(archive, Filtering);
			ArchiveUtils.WriteListOfT(archive, Children);
		}

		public void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// Each version's reader calls the previous one first. Version 3 thus reads the four
			// groups of version 0, then market depth coloring, filtering and the children.
			var version = (int)archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				case 2:
					deserializeVersion2(archive);
					break;
				case 3:
					deserializeVersion3(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(VisualParameters));
					break;
			}
		}

		#endregion

		/// <summary>
		/// Null groups and groups already marked initialized are left alone, so repeated calls
		/// reset a group at most once.
		/// </summary>
		private static void initializeParametersIfNecessary<TGroup, TMetadata, TMetadataEnum>(TGroup group, TGroup defaultGroup, TMetadata metadata)
			where TGroup : VisualParametersGroupBase, new()
			where TMetadata : class, IVisualParametersGroupMetadata<TGroup, TMetadataEnum>
		{
			if (group == null || group.IsInitialized)
				return;
			VisualParametersMixer.ResetData<TGroup, TMetadata, TMetadataEnum>(group, defaultGroup, metadata);
			// The flag is set only after ResetData returns, so a reset that throws leaves the
			// group to be tried again on the next call.
			group.IsInitialized = true;
		}

		private bool isBasicFormattingGroupKnown()
		{
			if (BasicFormatting == null)
				return false;

			// A fore color counts as valid when its used flag is known and false, or when the
			// color itself is known; the back color follows the same rule.
			bool isForeColorPlaced = BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.ForeColorUsed);
			bool isBackColorPlaced = BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.BackColorUsed);
			bool isForeColorValid = (isForeColorPlaced && !BasicFormatting.IsForeColorUsed) || BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.ForeColor);
			bool isBackColorValid = (isBackColorPlaced && !BasicFormatting.IsBackColorUsed) || BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.BackColor);
			return isForeColorValid && isBackColorValid
				&& BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.ContentAlignment)
				&& BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.FontFamily)
				&& BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.FontSize)
				&& BasicFormatting.IsInvisibleOrKnown(BasicFormattingGroupParameters.FontStyle) && BasicFormatting.ActiveState != null;
		}

		/// <summary>
		/// Only the basic formatting group is checked, and a null BasicFormatting gives false.
		/// </summary>
		public bool ContainsAnyKnownGroup
		{
			get { return isBasicFormattingGroupKnown(); }
		}

		private static bool equals<T>(IList<T> first, IList<T> second)
		{
			// Lists of different length are unequal; lists of equal length must match element by
			// element at the same positions.
			var length = first.Count;
			if (length != second.Count)
				return false;
			for (var ind = 0; ind < length; ind++)
				if (!Equals(first[ind], second[ind]))
					return false;
			return true;
		}

		private void deserializeVersion0(IBitReader archive)
		{
			BasicFormatting = deserializeGroup<BasicFormattingGroup>(archive);
			ConditionalColoring = deserializeGroup<ConditionalColoringGroup>(archive);
			Histogram = deserializeGroup<HistogramGroup>(archive);
			Heatmap = deserializeGroup<HeatmapGroup>(archive);
		}

		private void deserializeVersion1(IBitReader archive)
		{
			deserializeVersion0(archive);
			MarketDepthColoring = deserializeGroup<MarketDepthColoringGroup>(archive);
		}

		private void deserializeVersion2(IBitReader archive)
		{
			deserializeVersion1(archive);
			Filtering = deserializeGroup<FilteringGroup>(archive);
		}

		private void deserializeVersion3(IBitReader archive)
		{
			deserializeVersion2(archive);
			// Children are present only from version 3, so older archives keep the current child
			// list.
			Children = ArchiveUtils.ReadListOfT<VisualParameters>(archive);
		}

		/// <summary>
		/// Reads the presence flag written by serializeGroup. False yields null; true creates a new
		/// group and lets it read its own data.
		/// </summary>
		private static T deserializeGroup<T>(IBitReader archive)
			where T : class, IArchiveSerializable, new()
		{
			if (!archive.ReadBool())
				return null;
			var group = new T();
			group.Deserialize(archive);
			return group;
		}

		private static void serializeGroup(IBitWriter archive, IArchiveSerializable group)
		{
			if (group != null)
			{
				archive.WriteBool(true);
				group.Serialize(archive);
			}
			else
				archive.WriteBool(false);
		}

		private T getGroup<T>(VisualParametersGroups groupId) where T : VisualParametersGroupBase
		{
			// The as cast yields null if the slot holds a different group type.
			return _groups[(int)groupId] as T;
		}

		private void setGroup(VisualParametersGroups groupId, VisualParametersGroupBase group)
		{
			_groups[(int)groupId] = group;
		}

		#region properties

		/// <summary>
		/// One slot per VisualParametersGroups value; null means the group is absent.
		/// </summary>
		private readonly VisualParametersGroupBase[] _groups = new VisualParametersGroupBase[6];

		private List<VisualParameters> _children = new List<VisualParameters>();

		/// <summary>
		/// Raising this number needs a matching case in Deserialize and a reader that calls
		/// deserializeVersion3.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 3;

		#endregion

		#region ICloneable

		public object Clone()
		{
			var dest = new VisualParameters();
			for (var i = 0; i < _groups.Length; i++)
			{
				var group = _groups[i];
				// Each present group is cloned into the same slot of the copy, and absent groups
				// stay null.
				dest._groups[i] = group == null ? null : (VisualParametersGroupBase)group.Clone();
				var children = new List<VisualParameters>();
				CollectionsUtil.ForEach(Children, item => children.Add((VisualParameters)item.Clone()));
				dest.Children = children;
			}

			return dest;
		}

		#endregion

		#region ISerializable Support

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The archive is built before the try block, so an exception while serializing
			// propagates; only a failure in AddValue is logged.
			IBitWriter archive = new BitWriter();
			Serialize(archive);
			try
			{
				info.AddValue("archive", archive.Bytes, archive.Bytes.GetType());
			}
			catch (Exception exception)
			{
				Log.Error(exception, "[VisualParameters:GetObjectData]: cannot serialize archive.");
			}
		}

		#endregion
	}
}
