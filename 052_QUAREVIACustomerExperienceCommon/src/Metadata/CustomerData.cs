using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	/// <summary>
	/// Represents a QUAREVIA customer.
	/// </summary>
	[Serializable()]
	public class CustomerData : AccountData
	{		
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomerData"/> class.
		/// </summary>
		public CustomerData()
		{
		}
	}
}
