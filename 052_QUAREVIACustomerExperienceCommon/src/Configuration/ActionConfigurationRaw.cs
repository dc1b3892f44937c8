/*
 * Stores an action configuration as a type name plus XML, so any ActionConfigurationBase subclass
 * can be held and rebuilt through one class. The config constructor serializes a live
 * configuration. GetActionConfiguration turns the text back into an instance of ActionType, then
 * copies ID, Name and ConfigurationSetID onto it with ReplicateTo, because those values are left
 * out of the XML.
 */
using System;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Xml;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class ActionConfigurationRaw : ActionConfigurationBase
	{
		/// <summary>
		/// Not kept by binary serialization; ActionType rebuilds it from _actionTypeName on first
		/// use after such a copy.
		/// </summary>
		[NonSerialized]
		private Type _actionType;
		private readonly string _actionTypeName;

		private readonly string _xmlData;

		public Type ActionType
		{
			get
			{
				if (_actionType == null)
				{
					QUAREVIAUtils.Verify(!String.IsNullOrEmpty(_actionTypeName), "_actionTypeName field must be specified.");
					// Passing true makes Type.GetType throw when the name cannot be resolved,
					// rather than return null.
					_actionType = Type.GetType(_actionTypeName, true);
					QUAREVIAUtils.Verify(_actionType.IsSubclassOf(typeof(ActionConfigurationBase)), "Action type must be derived from ActionConfigurationBase type.");
				}
				return _actionType;
			}
		}

		/// <summary>
		/// Falls back to "&lt;Undefined&gt;" when the register has no descriptor for ActionType.
		/// </summary>
		protected override string ActionNameInternal
		{
			get
			{
				ComponentDescriptor componentDesc = ComponentRegister.GetComponentDescriptor(ActionType, false);
				if (componentDesc != null)
				{
					return componentDesc.DisplayName;
				}
				return "<Undefined>";
			}
		}

		public string XmlData
		{
			get { return _xmlData; }
		}

		public ActionConfigurationRaw(int id, string name, string actionTypeName, string xmlData, int configurationSetID)
			: base(id, name, configurationSetID)
		{
			_actionTypeName = actionTypeName;
			_xmlData = xmlData;
		}

		/// <summary>
		/// This overload sets both the Type and its assembly-qualified name from the given config.
		/// </summary>
		public ActionConfigurationRaw(ActionConfigurationBase config)
			: base(config.EnsureArgumentNotNull().ID, config.Name, config.ConfigurationSetID)
		{
			config.VerifyArgumentNotNull("config");
			_actionType = config.GetType();
			_actionTypeName = _actionType.AssemblyQualifiedName;
			_xmlData = XmlUtility.SerializeObject(config);
		}

		public ActionConfigurationBase GetActionConfiguration()
		{
			// The 'as' cast yields null if the XML produces some other type, and the Verify below
			// reports that case.
			ActionConfigurationBase result = XmlUtility.DeserializeObject(ActionType, XmlData, false) as ActionConfigurationBase;
			QUAREVIAUtils.Verify(result != null, "Failed to deserialized data [{0}] into {1} subclass of {2}.", XmlData, ActionType, typeof(ActionConfigurationBase));
			ReplicateTo(result);
			return result;
		}

		public override bool Equals(object obj)
		{
			ActionConfigurationRaw that = obj as ActionConfigurationRaw;
			if (that == null)
			{
				return false;
			}

			// Only the XML text and type name are compared; ID and Name from the base class are
			// not.
			return _xmlData == that._xmlData && _actionTypeName == that._actionTypeName;
		}

		public override int GetHashCode()
		{
			return 8;
		}
	}
}
