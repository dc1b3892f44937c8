using System;
using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents source of the action.
	/// </summary>
	[Serializable]
	public struct ActionSource
	{
		/// <summary>
		/// The ID of the action source.
		/// </summary>
		public int ID;

		/// <summary>
		/// The kind of the action source.
		/// </summary>
		public ActionSourceKind Kind;

		/// <summary>
		/// Initializes a new instance of <see cref="ActionSource"/> with given <paramref name="id"/> and <paramref name="kind"/>.
		/// </summary>
		public ActionSource(int id, ActionSourceKind kind)
		{
			// Mutable struct with public fields. Assigning or passing it copies the value, so
			// changing a copy leaves the original unchanged.
			ID = id;
			Kind = kind;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format("[ID={0},Kind={1}]", ID, Kind);
		}
	}
}
