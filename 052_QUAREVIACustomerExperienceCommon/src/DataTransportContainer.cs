using System;
using System.Collections.Generic;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents data transport container. It may be used to accumulate data elements to be passed between CE components.
	/// </summary>
	[Serializable]
	public class DataTransportContainer
	{
		/// <summary>
		/// Gets the account ID.
		/// </summary>
		public readonly int AccountID;

		/// <summary>
		/// Gets data elements.
		/// </summary>
		public readonly IEnumerable<DataElement> DataElements;

		/// <summary>
		/// Allows to store the original timestamp when DataTransportContainer was enqueued by CE Agent. 
		/// </summary>
		public DateTime? LocalDispatchTime { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataTransportContainer"/> class.
		/// </summary>
		/// <param name="accountId">The account ID.</param>
		/// <param name="dataElements">The data elements.</param>
		public DataTransportContainer(int accountId, IEnumerable<DataElement> dataElements)
		{
			// The account ID is taken as given, without range checks.
			AccountID = accountId;
			// A null sequence throws, but an empty one is accepted. For binary serialization the
			// sequence's runtime type must be serializable too.
			DataElements = dataElements.EnsureArgumentNotNull<IEnumerable<DataElement>>("dataElements");
		}

		///<inheritdoc/>
		public override string ToString()
		{
			// Only the first element is shown.
			return string.Format("[Elements: {0}..]", CollectionsUtil.GetTheFirstComeAcrossElement(DataElements));
		}
	}

	/// <summary>
	/// Represents data transport container associated with specific action.
	/// </summary>
	[Serializable]
	public class ActionDataTransportContainer : DataTransportContainer
	{
		/// <summary>
		/// Gets the action config.
		/// </summary>
		public readonly ActionConfigurationBase ActionConfiguration;

		/// <summary>
		/// Gets the action source.
		/// </summary>
		public readonly ActionSource? ActionSource;

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionDataTransportContainer"/> class.
		/// </summary>
		/// <param name="accountId">The account ID.</param>
		/// <param name="data">The data.</param>
		/// <param name="actionConfiguration">The action config.</param>
		/// <param name="actionSource">The action source.</param>
		public ActionDataTransportContainer(int accountId, IEnumerable<DataElement> data, ActionConfigurationBase actionConfiguration, ActionSource? actionSource)
			: base(accountId, data)
		{
			// Both the action configuration and the source may be null; neither is checked.
			ActionConfiguration = actionConfiguration;
			// ActionSource is nullable, so "no source" stays distinct from a default ActionSource
			// with ID 0.
			ActionSource = actionSource;
		}
	}
}
