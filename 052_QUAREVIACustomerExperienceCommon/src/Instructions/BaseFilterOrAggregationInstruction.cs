using System;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Instructions
{
	/// <summary>
	/// An instruction of a configuration set that takes the data element named by its
	/// <see cref="Input"/> and issues data elements under its <see cref="Name"/> (a condition or a
	/// study), made from its data sink configuration.
	/// </summary>
	[Serializable]
	public abstract class BaseFilterOrAggregationInstruction
	{
		private readonly DataSinkConfiguration _configuration;

		/// <summary>
		/// Initializes the instruction from its configuration.
		/// </summary>
		protected BaseFilterOrAggregationInstruction(DataSinkConfiguration configuration)
		{
			_configuration = configuration.EnsureArgumentNotNull("configuration");
		}

		/// <summary>
		/// Gets the name of the data elements the instruction issues.
		/// </summary>
		public string Name
		{
			get { return _configuration.Name; }
		}

		/// <summary>
		/// Gets the name of the data element the instruction takes.
		/// </summary>
		public string Input
		{
			get { return _configuration.Input; }
		}

		/// <summary>
		/// Instructions are equal when they are of one type and their configurations are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			BaseFilterOrAggregationInstruction that = obj as BaseFilterOrAggregationInstruction;
			return that != null && that.GetType() == GetType() && Equals(_configuration, that._configuration);
		}

		public override int GetHashCode()
		{
			return _configuration.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} <- {1}", Name, Input);
		}
	}
}
