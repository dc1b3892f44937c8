using System;
using System.Diagnostics;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents component description attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentDescriptionAttribute : Attribute
	{
		/// <summary>
		/// ID and display name are fixed by the constructor. The other settings are optional named
		/// arguments that stay null or false when omitted.
		/// </summary>
		private readonly int _id;
		private readonly string _displayName;
		private Type _commonConfigurationType;
		private Type _pacConfigurationType;
		private bool _isRemote;

		/// <summary>
		/// Gets the component identifier.
		/// </summary>
		/// <value>The component ID.</value>
		public int ID
		{
			[DebuggerStepThrough]
			get { return _id; }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName
		{
			[DebuggerStepThrough]
			get { return _displayName; }
		}

		/// <summary>
		/// Gets or sets the type of the common configuration.
		/// </summary>
		/// <value>The type of the common configuration.</value>
		public Type CommonConfigurationType
		{
			[DebuggerStepThrough]
			get { return _commonConfigurationType; }
			[DebuggerStepThrough]
			set { _commonConfigurationType = value; }
		}

		/// <summary>
		/// Gets or sets the type of the PAC configuration.
		/// </summary>
		/// <value>The type of the PAC configuration.</value>
		public Type PacConfigurationType
		{
			[DebuggerStepThrough]
			get { return _pacConfigurationType; }
			[DebuggerStepThrough]
			set { _pacConfigurationType = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this component is remote.
		/// </summary>
		/// <value>
		///   <c>true</c> if it is remote component; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// If remote then the component is not agent plugin.
		/// </remarks>
		public bool IsRemote
		{
			[DebuggerStepThrough]
			get
			{
				return _isRemote;
			}
			[DebuggerStepThrough]
			set			
			{
				_isRemote = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="id">The component identifier.</param>
		/// <param name="displayName">Name of the display.</param>
		public ComponentDescriptionAttribute(int id, string displayName)
		{
			// IDs need only be unique per component kind. The register rejects a second component
			// of the same kind with the same ID.
			_id = id;
			// A display name is required because descriptors sort and print by it.
			_displayName = displayName.EnsureArgumentNotNullOrEmpty("displayName");
		}
	}
}
