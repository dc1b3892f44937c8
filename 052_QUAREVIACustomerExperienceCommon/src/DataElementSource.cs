/*
 * A small serializable value type that pairs a numeric ID with a source kind and converts
 * implicitly to ActionSource.
 */
using System;

using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common
{
	[Serializable]
	public struct DataElementSource
	{
		#region Public Members
		public int ID;
		public DataElementSourceKind Kind;	
		#endregion

		#region Constructors
		public DataElementSource(int id, DataElementSourceKind kind)
		{
			this.ID = id;
			this.Kind = kind;
		} 
		#endregion
	
		#region Operator Overrides
		/// <summary>
		/// The kind is mapped by numeric cast, so the mapping holds only while both enums keep
		/// matching underlying values.
		/// </summary>
		public static implicit operator ActionSource(DataElementSource source)
		{
			return new ActionSource(source.ID, (ActionSourceKind)source.Kind);
		} 
		#endregion

		#region Object Overrides

		public override string ToString()
		{
			// Kind is printed as its numeric byte value rather than its name.
			return string.Format("[ID={0},Kind={1}]", this.ID, (byte)this.Kind);
		}

		#endregion
	}
}
