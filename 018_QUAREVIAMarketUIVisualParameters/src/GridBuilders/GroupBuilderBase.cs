/*
 * Base for grid builders bound to one group of visual parameters. Subclasses choose which group
 * object to read from a VisualParameters instance and which metadata to read from the provider.
 * InitializeGridRows loads the metadata and returns null when it is missing. DoAttachToData then
 * binds the group and, the first time it meets an uninitialized group, resets it from defaults and
 * metadata and marks it initialized. The cell helpers read captions and tooltips from metadata for
 * the current data.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
	/// <summary>
	/// TData must derive from VisualParametersGroupBase and have a parameterless constructor.
	/// TMetadata describes TData's parameters, keyed by TMetadaEnum values.
	/// </summary>
	public abstract class GroupBuilderBase<TData, TMetadata, TMetadaEnum> : VisualParametersGridBuilder
		where TData : VisualParametersGroupBase, new()
		where TMetadata : class, IVisualParametersGroupMetadata<TData, TMetadaEnum>
	{
		/// <summary>
		/// Stays null until DoAttachToData finds a group; HasData tests this field.
		/// </summary>
		private TData _data;
		private TMetadata _metadata;
		/// <summary>
		/// Set by AssignDefaultParameters, or null when no defaults were given. It is passed to the
		/// mixer on every reset.
		/// </summary>
		private TData _defaultData;

		#region Data and Metadata Management
		/// <summary>Gets data associated with builder</summary>
		/// <param name="visualParameters">visual parameters which are an input for data retrieval</param>
		/// <returns>visual parameters group</returns>
		protected abstract TData GetData(Service.VisualParametersContract.VisualParameters visualParameters);

		/// <summary>Gets metadata using metadata provider</summary>
		/// <param name="metadataProvider">metadata provider</param>
		/// <returns>metadata associated with data</returns>
		protected abstract TMetadata GetMetatada(IMetadataProvider metadataProvider);

		/// <summary>Gets associated data</summary>
		protected TData Data
		{
			[DebuggerStepThrough]
			get { return _data; }
		}

		/// <summary>Gets associated metadata</summary>
		protected internal TMetadata Metadata
		{
			[DebuggerStepThrough]
			get { return _metadata; }
		}

		/// <summary>Gets whether data are initialized</summary>
		protected bool HasData
		{
			[DebuggerStepThrough]
			get { return _data != null; }
		}
		/// <summary>Gets whether metadata are initialized</summary>
		protected internal bool HasMetadata
		{
			[DebuggerStepThrough]
			get { return _metadata != null; }
		}
		/// <summary>Gets whether data and metadata are initialized</summary>
		protected bool HasDataAndMetadata
		{
			[DebuggerStepThrough]
			get { return HasData && HasMetadata; }
		}

		/// <summary>Gets whether group has been applied to visual parameters</summary>
		protected bool IsDataApplied
		{
			[DebuggerStepThrough]
			get { return Service.VisualParametersContract.VisualParameters.IsGroupApplied(Data); }
		}

		/// <summary>Gets whether it's possible to reset data</summary>
		protected bool CanResetData
		{
			get
			{
				// Resets a clone rather than Data, so the check changes nothing. ActiveState and
				// IsInitialized are copied back so that only parameter values are compared. The
				// result is true when a reset would change something.
				if (!HasDataAndMetadata) return false;
				var resetData = (TData)Data.Clone();
				ResetData(resetData);
				resetData.ActiveState = Data.ActiveState;
				resetData.IsInitialized = Data.IsInitialized;
				return !VisualParametersGroupBase.Equals<TData>(resetData, Data);
			}
		}

		/// <summary>Gets whether data are active and metadata is initialized </summary>
		public bool IsDataActive
		{
			[DebuggerStepThrough]
			get { return HasData && Data.IsActive; }
		}
		#endregion Data and Metadata Management

		#region Override base class members
		/// <summary>
		/// Returns null when the provider has no metadata for this group. Otherwise it passes the
		/// parent info through unchanged.
		/// </summary>
		protected override VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentParentGridBuilderInfo)
		{
			_metadata = GetMetatada(parentParentGridBuilderInfo.MetadataProvider);
			if (!HasMetadata)
			{
				Log.Error("[GroupBuilderBase.InitializeGridRows]: Visual parameters group should have metadata.");
				return null;
			}
			return parentParentGridBuilderInfo;
		}

		protected override void DoAttachToData(Service.VisualParametersContract.VisualParameters visualParameters)
		{
			base.DoAttachToData(visualParameters);

			// GetData may return null, for example for a child index outside the list; in that
			// case the reset below is skipped.
			_data = GetData(visualParameters);
			// Only the first attach of an uninitialized group resets it. Setting IsInitialized
			// afterwards keeps later attaches from overwriting values the user edited.
			if (HasData && !Data.IsInitialized)
			{
				// ResetData returns without changes when metadata is missing, yet the flag below
				// is still set.
				ResetData();
				Data.IsInitialized = true;
			}
		}
		#endregion Override base class members

		protected sealed override void AssignDefaultParameters(Service.VisualParametersContract.VisualParameters defaultParameters)
		{
			_defaultData = defaultParameters != null ? GetData(defaultParameters) : null;
		}

		protected void ApplyCellMetadata(GridElement element, TMetadaEnum metadataFlag, string prefixString)
		{
			// Needs metadata and passes the current data, so captions may depend on it. Only a
			// TextCell gets the prefixed caption, while the tooltip is set on any element.
			var metadata = Metadata.GetParameterMetadata(metadataFlag, Data);
			var cell = element as TextCell;
			if (cell != null) cell.Value = $"{prefixString}{metadata.Caption}";
			element.Tooltip = metadata.ToolTip;
		}

		protected void ApplyCellMetadata(GridElement element, TMetadaEnum metadataFlag)
		{
			ApplyCellMetadata(element, metadataFlag, string.Empty);
		}

		protected internal string GetTooltip(TMetadaEnum metadataFlag)
		{
			return Metadata.GetParameterMetadata(metadataFlag, Data).ToolTip;
		}

		protected internal string GetCaption(TMetadaEnum metadataFlag)
		{
			return Metadata.GetParameterMetadata(metadataFlag, Data).Caption;
		}

		protected void ResetData()
		{
			if (!HasDataAndMetadata) return;
			ResetData(Data);
		}

		protected void ResetData(TData data)
		{
			// The mixer's boolean result is forwarded unchanged to DoAfterResetData, which
			// subclasses override to adjust data after a reset. The base version does nothing.
			var isResetFromMetadata = VisualParametersMixer.ResetData<TData, TMetadata, TMetadaEnum>(data, _defaultData, _metadata);
			DoAfterResetData(data, isResetFromMetadata);
		}

		protected virtual void DoAfterResetData(TData data, bool isResetFromMetadata) { }
	}
}
