using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
	/// <summary>
	/// Fills groups with their defaults and carries edited visual parameters over to others.
	/// </summary>
	public static class VisualParametersMixer
	{
		/// <summary>
		/// Fills <paramref name="group"/> with the values of <paramref name="defaultGroup"/> when that
		/// one is given and initialized, otherwise with the defaults of <paramref name="metadata"/>.
		/// </summary>
		/// <returns>True when the values came from the metadata, false when from the default group.</returns>
		public static bool ResetData<TGroup, TMetadata, TMetadataEnum>(TGroup group, TGroup defaultGroup, TMetadata metadata)
			where TGroup : VisualParametersGroupBase, new()
			where TMetadata : class, IVisualParametersGroupMetadata<TGroup, TMetadataEnum>
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			if (defaultGroup != null && defaultGroup.IsInitialized)
			{
				VisualParametersGroupBase.CopyValues(defaultGroup, group);
				return false;
			}

			QUAREVIAUtils.VerifyArgumentNotNull(metadata, "metadata");
			metadata.Reset(group);
			return true;
		}

		/// <summary>
		/// Merges <paramref name="source"/> into <paramref name="destination"/> (see
		/// <see cref="VisualParameters.MergeParameters"/>).
		/// </summary>
		/// <returns><paramref name="destination"/>.</returns>
		public static VisualParameters MergeParameters(VisualParameters source, VisualParameters destination)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
			QUAREVIAUtils.VerifyArgumentNotNull(destination, "destination");
			VisualParameters.MergeParameters(source, destination);
			return destination;
		}

		/// <summary>
		/// Merges the parameters edited for several contexts together (<paramref name="source"/>) into
		/// the parameters of each of them (<paramref name="destinations"/>): what is known in the source
		/// replaces the destination's value, what is unknown leaves it as it is.
		/// </summary>
		public static void MergeParameters(VisualParameters source, IEnumerable<VisualParameters> destinations)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
			QUAREVIAUtils.VerifyArgumentNotNull(destinations, "destinations");
			foreach (var destination in destinations)
				VisualParameters.MergeParameters(source, destination);
		}
	}
}
