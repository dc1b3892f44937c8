/*
 * Describes an action handler's stored settings: an ID, a name, the configuration set it belongs
 * to and a DNF expression of triggering events, with the display name supplied by each subclass
 * through ActionNameInternal. ID, Name and ConfigurationSetID are excluded from XML, so an XML
 * copy carries Events plus subclass fields, and ReplicateTo is how the excluded values reach such
 * a copy. GetDataElements lists the variable names the events refer to. Equality compares ID, name
 * and events, and the hash is a constant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public abstract class ActionConfigurationBase
	{
		#region Private members
		private int _id;
		private string _name;
		/// <summary>
		/// Starts as an empty expression, so Events, EventsString and GetDataElements have an
		/// object to work on for a new instance.
		/// </summary>
		private DnfExpression _events = new DnfExpression();
		private int _configurationSetID;

		#endregion

		[Browsable(false), XmlIgnore, DbIgnore]
		protected abstract string ActionNameInternal { get; }

		#region Public members

		[Editor("QUAREVIA.CustomerExperience.Center.Design.DnfExpressionEditor, QUAREVIA.CustomerExperience.Center",
			"QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls"),
		Category("Input/Output"), DisplayName("Events"),
		Description("Events that trigger action handler.\r\nEnter event name and press \"Save\" to add a new event.\r\nClear event name and press \"Save\" to remove an event."),
		DbIgnore]
		public DnfExpression Events
		{
			get { return _events; }
			set { _events = value; }
		}

		[XmlIgnore, DbIgnore, Category("Input/Output"), DisplayName("Expression"),
			Description("Expression used to evaluate whether action should be triggered or not.")]
		public string EventsString
		{
			// string.Concat with one object yields that object's ToString, or an empty string when
			// Events has been set to null.
			get { return string.Concat(_events); }
		}


		[Browsable(false), XmlIgnore, Description("Identifier of the action handler in the system.")]
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		[XmlIgnore, Category("Input/Output"), DisplayName("Condition Alert Name"),
		Description(
			"Name of the condition alert. Please edit carefully. It can be put into use already. Try giving condition alert names which allow changing parameters without condition alert renaming ('Slow PC' vs 'CPUSpeed < 2GHz and AmountOfMemory < 2Gb')")]
		public string Name
		{
			get { return _name; }
			set
			{
				// The checks run in the order shown, so a null value fails the first check before
				// Length is read; a 250-character name passes and 251 does not.
				QUAREVIAUtils.Verify(!String.IsNullOrEmpty(value), "Action name cannot be null or empty.");
				QUAREVIAUtils.Verify(value.Length <= 250, "Action name length cannot exceed 250 characters.");
				_name = value;
			}
		}

		[Browsable(false), XmlIgnore, DbIgnore]
		public string ActionName
		{
			get { return ActionNameInternal; }
		}

		[Browsable(false), XmlIgnore]
		public int ConfigurationSetID
		{
			get { return _configurationSetID; }
			set { _configurationSetID = value; }
		}

		#endregion

		#region Constructor

		public ActionConfigurationBase()
		{ }

		/// <summary>
		/// Assigns the fields directly, so the Name setter's checks are not applied to the name
		/// passed here.
		/// </summary>
		public ActionConfigurationBase(int id, string name, int configurationSetID)
		{
			_id = id;
			_name = name;
			_configurationSetID = configurationSetID;
		}

		#endregion

		/// <summary>
		/// Collects the Variable of each pair in Events.Elements in order, keeping duplicates; for
		/// elements (op, "Cpu") and (op, "Memory") the result is ["Cpu", "Memory"].
		/// </summary>
		public virtual IEnumerable<string> GetDataElements()
		{
			List<string> result = new List<string>();
			foreach (DnfOperatorVariablePair dataElement in _events.Elements)
			{
				result.Add(dataElement.Variable);
			}
			return result;
		}

		/// <summary>
		/// Copies only the three values marked XmlIgnore; Events is left alone because it travels
		/// in the XML.
		/// </summary>
		protected void ReplicateTo(ActionConfigurationBase config)
		{
			config._name = _name;
			config._id = _id;
			config._configurationSetID = _configurationSetID;
		}

		public override string ToString()
		{
			return string.Format("{0}, [ID:{1}]", _name, _id);
		}

		public override bool Equals(object obj)
		{
			ActionConfigurationBase that = obj as ActionConfigurationBase;
			if (that == null)
			{
				return false;
			}

			// The static object.Equals call treats two null event expressions as equal and
			// otherwise defers to DnfExpression's own Equals; ConfigurationSetID takes no part.
			return _id == that._id && _name == that._name && Equals(_events, that._events);
		}

		public override int GetHashCode()
		{
			// A constant keeps the hash unchanged as the mutable fields change and gives equal
			// instances equal hashes.
			return 12;
		}
	}
}
