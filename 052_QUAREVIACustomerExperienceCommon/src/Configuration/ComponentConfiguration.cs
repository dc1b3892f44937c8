using System;
using System.Diagnostics;
using System.Xml.Serialization;

using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// This simple classe stores configuration XMLs per individual component instance.
	/// </summary>
	[Serializable()]
	public class ComponentConfiguration
	{
		#region Private Fields
		/// <summary>
		/// All fields are readonly and set once in the constructor, so an instance never changes
		/// after creation.
		/// </summary>
		private readonly int _id;
		private readonly ActionSourceKind _componentKind;
		private readonly int _componentID;

		/// <summary>
		/// Stored as given; no null check or XML validation happens here.
		/// </summary>
		private readonly string _xmlData;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentConfiguration"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="componentKind">Kind of the component.</param>
		/// <param name="componentID">The component ID.</param>
		/// <param name="xmlData">The XML data.</param>
		public ComponentConfiguration(int id, ActionSourceKind componentKind, int componentID, string xmlData)
		{
			_id = id;
			_componentKind = componentKind;
			_componentID = componentID;
			_xmlData = xmlData;
		}

		/// <summary>
		/// <see cref="ID"/>.
		/// </summary>
		[XmlIgnore()]
		public int ID
		{
			[DebuggerStepThrough]
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// <see cref="ComponentKind"/>
		/// </summary>
		[XmlIgnore()]
		public ActionSourceKind ComponentKind
		{
			[DebuggerStepThrough]
			get
			{
				return _componentKind;
			}
		}

		/// <summary>
		/// <see cref="ComponentID"/>
		/// </summary>
		[XmlIgnore()]
		public int ComponentID
		{
			[DebuggerStepThrough]
			get
			{
				return _componentID;
			}
		}

		/// <summary>
		/// <see cref="XmlData"/>
		/// </summary>
		[XmlIgnore()]
		public string XmlData
		{
			[DebuggerStepThrough]
			get
			{
				return _xmlData;
			}
		}
	}
}
