using System;
using System.Diagnostics;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents base agent component class.
	/// </summary>
	public abstract class BaseComponent
	{
		internal static readonly string AuxiliaryInfoDataElementName = "INFO";
		internal static readonly string AuxiliaryErrorDataElementName = "ERROR";
		/// <summary>
		/// INFO and ERROR elements add MultipleValues to the Store and NonInput flags used
		/// elsewhere.
		/// </summary>
		internal static readonly DataElementAttributes AuxiliaryDataElementAttributes = DataElementAttributes.Store | DataElementAttributes.NonInput | DataElementAttributes.MultipleValues;

		private readonly int _id;
		private readonly string _name;
		private readonly Type _pacConfigurationType;

		/// <summary>
		/// Gets the component identifier.
		/// </summary>
		/// <value>The component identifier.</value>
		public int ID
		{
			[DebuggerStepThrough]
			get { return _id; }
		}

		/// <summary>
		/// Gets the component name.
		/// </summary>
		public string Name
		{
			[DebuggerStepThrough]
			get { return _name; }
		}

		/// <summary>
		/// Gets the type of the PAC configuration.
		/// </summary>
		public Type PacConfigurationType
		{
			[DebuggerStepThrough]
			get { return _pacConfigurationType; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseComponent"/> class.
		/// </summary>
		protected BaseComponent()
		{
			// The descriptor is looked up without throwing, so unregistered subclasses can be
			// built with ID 0, a null PacConfigurationType and the name "<Undefined>". The first
			// construction also triggers ComponentRegister's static constructor, which itself
			// creates components.
			ComponentDescriptor descriptor = ComponentRegister.GetComponentDescriptor(GetType(), false);
			if (descriptor != null)
			{
				_id = descriptor.ComponentID;
				_name = descriptor.DisplayName;
				_pacConfigurationType = descriptor.PacConfigurationType;
			}
			else
			{
				_name = "<Undefined>";
			}
		}

		/// <summary>
		/// Creates the data element.
		/// </summary>
		/// <param name="componentKind">The component kind.</param>
		/// <param name="componentID">The component ID.</param>
		/// <param name="dataElementName">Name of the data element.</param>
		/// <param name="dataElementValue">The data element value.</param>
		public static DataElement CreateDataElement(DataElementSourceKind componentKind, int componentID, string dataElementName, object dataElementValue)
		{
			dataElementName.VerifyArgumentNotNullOrEmpty("dataElementName");
			var dataElementSource = new DataElementSource(componentID, componentKind);
			// Uses the shorter DataElement constructor, passing no timestamp or attributes.
			return new DataElement(dataElementName, dataElementValue, dataElementSource);
		}

		/// <summary>
		/// Creates the error data element.
		/// </summary>
		/// <param name="source">The data element source.</param>
		/// <param name="errorMessage">The error message.</param>
		public static DataElement CreateErrorDataElement(DataElementSource source, string errorMessage)
		{
			// Neither argument is checked, and the element is always named ERROR.
			return new DataElement(AuxiliaryErrorDataElementName, errorMessage, source, DateTimeOffset.Now, AuxiliaryDataElementAttributes);
		}
	}
}
