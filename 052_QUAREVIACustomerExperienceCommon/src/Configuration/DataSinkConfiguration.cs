/*
 * Holds the settings shared by data sinks: ID, name, input element name, attributes and
 * configuration set. The Name and Input setters check for null, empty and over-250-character
 * values, and the full constructor goes through those setters. Equality compares all five fields.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class DataSinkConfiguration
	{
		/// <summary>
		/// Each new instance starts with a unique, non-empty name built from a fresh GUID, so the
		/// Name rule holds before any name is set.
		/// </summary>
		private string _name = "No_name_" + Guid.NewGuid().ToString();
		private int _id;
		private string _input;
		private DataElementAttributes _attributes;
		private int _configurationSetID;

		[Browsable(false), XmlIgnore]
		public virtual int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		[XmlIgnore, DisplayName("Name"), Category("Input/Output"), Description("Name of the data sink.")]
		public virtual string Name
		{
			get { return _name; }
			set
			{
				// The null check comes first, so value.Length is read only for a non-null value; a
				// 250-character name passes and 251 does not.
				QUAREVIAUtils.Verify(!String.IsNullOrEmpty(value), "Name of the data sink cannot be null or empty.");
				QUAREVIAUtils.Verify(value.Length <= 250, "Name length of the data sink cannot exceed 250 characters.");
				_name = value;
			}
		}

		[XmlIgnore, DisplayName("Element Name"), Editor("QUAREVIA.CustomerExperience.Center.Design.DataElementInputEditor, QUAREVIA.CustomerExperience.Center", "QUAREVIA.Framework.UI.WebControls.WebUITextControlEditor, QUAREVIA.Framework.UI.WebControls"),
		 Category("Input/Output"), Description("Incoming data name for the data sink (Agent component property, study or condition names).")]
		public virtual string Input
		{
			get { return _input; }
			set
			{
				QUAREVIAUtils.Verify(!String.IsNullOrEmpty(value), "Input element name cannot be null or empty.");
				QUAREVIAUtils.Verify(value.Length <= 250, "Input element name length cannot exceed 250 characters.");
				_input = value;
			}
		}

		[TypeConverter("QUAREVIA.Framework.UI.WebControls.FlagsEnumTypeConverter, QUAREVIA.Framework.UI.WebControls"),
		DisplayName("Attributes"), Category("Additional Attributes"), Description("Additional attributes of the issued data element (Store and etc.).")]
		public virtual DataElementAttributes Attributes
		{
			get { return _attributes; }
			set { _attributes = value; }
		}

		[DbIgnore, XmlIgnore, Browsable(false)]
		public bool StoreAttribute
		{
			get { return _attributes.Contains(DataElementAttributes.Store); }
		}

		[XmlIgnore, Browsable(false)]
		public virtual int ConfigurationSetID
		{
			get { return _configurationSetID; }
			set { _configurationSetID = value; }
		}

		public DataSinkConfiguration()
		{ }

		/// <summary>
		/// Uses the property setters, so Name and Input validation runs here, and subclass
		/// overrides such as AggregationConfiguration's Name and ID are the ones called.
		/// </summary>
		public DataSinkConfiguration(int id, string name, string input, DataElementAttributes attributes, int configurationSetID)
		{
			ID = id;
			Name = name;
			Input = input;
			Attributes = attributes;
			ConfigurationSetID = configurationSetID;
		}

		public override bool Equals(object obj)
		{
			DataSinkConfiguration that = obj as DataSinkConfiguration;
			if (that == null)
			{
				return false;
			}
			// Strings compare by value with ==, and attributes compare as whole flag values.
			return (_id == that._id)
				&& (_attributes == that._attributes)
				&& (_name == that._name)
				&& (_input == that._input)
				&& (_configurationSetID == that._configurationSetID);
		}

		public override int GetHashCode()
		{
			// Constant, so the hash stays the same as the mutable fields change and equal
			// instances share it.
			return 17;
		}
	}
}
