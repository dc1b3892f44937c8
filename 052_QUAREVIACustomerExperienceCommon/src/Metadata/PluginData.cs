using System;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	/// <summary>
	/// A DataContract object for transmitting plugin info to client.
	/// </summary>
	[Obsolete("Left to support old agents.")]
	[Serializable()]
	public class PluginData
	{
		#region Private Fields
		private readonly int _id;
		private string _name;
		private readonly PluginKind _pluginKind;
		private readonly string _pluginType;

		[NonSerialized]
		private Type _pluginTypeInstance;

		[NonSerialized]
		private Type _configurationType;

		private bool _isRemote;
		#endregion


		/// <summary>
		/// Parameterless constructor leaves _pluginType null, so PluginTypeInstance would call
		/// Type.GetType with null.
		/// </summary>
		private PluginData()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PluginData"/> class.
		/// </summary>
		/// <param name="pluginKind">Kind of the plugin.</param>
		/// <param name="pluginType">Type of the plugin.</param>
		public PluginData(PluginKind pluginKind, string pluginType)
			: this(0, pluginKind, pluginType)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PluginData" /> class.
		/// </summary>
		/// <param name="id">The ID.</param>
		/// <param name="pluginKind">Kind of the plugin.</param>
		/// <param name="pluginType">Type of the plugin.</param>
		public PluginData(int id, PluginKind pluginKind, string pluginType)
		{
			// Empty type names are rejected because the name is later resolved with Type.GetType.
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(pluginType, "pluginType");

			_id = id;
			_pluginKind = pluginKind;
			_pluginType = pluginType;
		}

		/// <summary>
		/// <see cref="ID"/>.
		/// </summary>
		public int ID
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// <see cref="PluginKind"/>.
		/// </summary>
		public PluginKind PluginKind
		{
			get
			{
				return _pluginKind;
			}
		}

		/// <summary>
		/// <see cref="Name"/>
		/// </summary>
		[DbIgnore()]
		public string Name
		{
			get
			{
				if (string.IsNullOrEmpty(_name))
				{
					// Set before lookup so the placeholder stays if no descriptor is found; once a
					// non-empty name is cached, it is not looked up again.
					_name = "<Failed to load type>";

					if (PluginTypeInstance != null)
					{
						ComponentDescriptor desc = ComponentRegister.GetComponentDescriptor(PluginTypeInstance, false);

						if (desc != null)
						{
							_name = desc.DisplayName;
						}
					}
				}

				return _name;
			}
		}

		/// <summary>
		/// <see cref="IsRemote"/>
		/// </summary>
		[DbIgnore()]
		public bool IsRemote
		{
			get
			{
				// Unlike Name, this re-reads the descriptor on every call and keeps the last value
				// found.
				if (PluginTypeInstance != null)
				{
					ComponentDescriptor desc = ComponentRegister.GetComponentDescriptor(PluginTypeInstance, false);

					if (desc != null)
					{
						_isRemote = desc.IsRemote;
					}
				}

				return _isRemote;
			}
		}

		/// <summary>
		/// <see cref="PluginType"/>
		/// </summary>
		public string PluginType
		{
			get
			{
				return _pluginType;
			}
		}

		/// <summary>
		/// <see cref="PluginTypeInstance"/>
		/// </summary>
		[DbIgnore()]
		public Type PluginTypeInstance
		{
			get
			{
				if (_pluginTypeInstance == null)
				{
					// throwOnError is true, so an unresolvable type name throws here rather than
					// returning null; the resolved Type is cached and not serialized.
					_pluginTypeInstance = Type.GetType(_pluginType, true);
				}

				return _pluginTypeInstance;
			}
		}

		/// <summary>
		/// <see cref="ConfigurationType"/>
		/// </summary>
		[DbIgnore()]
		public Type ConfigurationType
		{
			get
			{
				if (PluginTypeInstance != null)
				{
					ComponentDescriptor desc = ComponentRegister.GetComponentDescriptor(PluginTypeInstance, false);

					if (desc != null)
					{
						// Cached value is not serialized, so after deserialization it is null
						// until this lookup succeeds.
						_configurationType = desc.PacConfigurationType;
					}
				}

				return _configurationType;
			}
		}

		/// <summary>
		/// <see cref="object.ToString"/>
		/// </summary>
		public override string ToString()
		{
			return string.Format("Component name='{0}',remote='{1}'", Name, IsRemote);
		}
	}
}
