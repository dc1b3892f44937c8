using System;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// A repeatable, inherited class attribute that names a service type, optional constructor
	/// arguments, and the interfaces the service is listed under.
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class ProviderAttribute : Attribute
	{
		private Type _serviceType;

		private object[] _arguments;

		private Type[] _interfaces = Type.EmptyTypes;

		public Type[] Interfaces
		{
			get
			{
				return this._interfaces;
			}
			set
			{
				// The setter rejects null; when nothing else sets the list, it defaults to an
				// empty type array.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this._interfaces = value;
			}
		}

		public Type ServiceType
		{
			get
			{
				return this._serviceType;
			}
		}

		public object[] Arguments
		{
			get
			{
				// Null unless the constructor taking arguments was used.
				return this._arguments;
			}
		}

		public ProviderAttribute(Type serviceType, object[] arguments, params Type[] interfaces) : this(serviceType, interfaces)
		{
			this._arguments = arguments;
		}

		public ProviderAttribute(Type serviceType, params Type[] interfaces)
		{
			if (serviceType == null)
			{
				// Only the service type is checked here; the interface array is stored as passed.
				throw new ArgumentNullException("serviceType");
			}
			this._serviceType = serviceType;
			this._interfaces = interfaces;
		}

		public ProviderAttribute(Type serviceType) : this(serviceType, Type.EmptyTypes)
		{
		}
	}
}
