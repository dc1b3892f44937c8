/*
 * Defines a serializable named value tagged with its source, a timestamp and attribute flags, plus
 * a parameterless marker attribute that may only be placed on properties. The shorter DataElement
 * constructors chain to the full one, filling in the current local time and
 * DataElementAttributes.None.
 */
using System;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Attribute that identifies the last DataElement value that should be serialized to the database
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DbIgnoreAttribute : System.Attribute
	{
		public DbIgnoreAttribute()
			: base()
		{
		}
	}

	/// <summary>
	/// Every field except Name is readonly, so only the name can change after construction.
	/// </summary>
	[Serializable]
	public class DataElement
	{
		#region Public Members
		public readonly object Value;
		public readonly DateTimeOffset Timestamp;
		public readonly DataElementAttributes Attributes;
		public string Name;
		public readonly DataElementSource Source;
		#endregion

		#region Constructors
		/// <summary>
		/// The timestamp comes from DateTimeOffset.Now at construction, so it carries the local
		/// offset.
		/// </summary>
		public DataElement(string name, object value, DataElementSource source)
			: this(name, value, source, DateTimeOffset.Now, DataElementAttributes.None)
		{
		}

		public DataElement(string name, object value, DataElementSource source, DateTimeOffset timestamp)
			: this(name, value, source, timestamp, DataElementAttributes.None)
		{
		}

		public DataElement(string name, object value, DataElementSource source, DateTimeOffset timestamp, DataElementAttributes attributes)
		{
			this.Name = name;
			this.Value = value;
			this.Source = source;
			this.Timestamp = timestamp;
			this.Attributes = attributes;
		}
		#endregion
		#region Object Overrides

		/// <summary>
		/// Format index 2 comes first, so the output reads like [Src=&lt;source text&gt;;Speed=42]
		/// for an element named Speed with value 42.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Src={2};{0}={1}]", this.Name,
				this.Value, this.Source);
		}

		#endregion
	}
}
