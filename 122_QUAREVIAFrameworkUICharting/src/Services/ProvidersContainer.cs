/*
 * Builds and holds the service objects of a ChartElementContainer. CreateContainer reads the
 * ProviderAttribute declarations on the owner's type and constructs each ServiceType by reflection
 * with its Arguments. Each new object is registered under every interface the attribute lists.
 * Once all are created, each one that implements ICustomInitialization is initialized with the
 * owner. GetService looks objects up by exact type, AttachService adds more later, and Dispose
 * disposes every held object that is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	public sealed class ProvidersContainer :
		ICustomServiceProvider,
		IDisposable
	{
		private Dictionary<Type, object> _providersTable;
		private List<object> _providers;
		private ChartElementContainer _owner;

		private ProvidersContainer(ChartElementContainer owner, ProviderAttribute[] attributes)
		{
			if (owner == null) throw new ArgumentNullException("owner");
			if (attributes == null) throw new ArgumentNullException("attributeList");

			_owner = owner;
			_providersTable = new Dictionary<Type, object>();
			_providers = new List<object>();
			// All providers are constructed and registered before any Initialize runs, so an
			// initializer already finds every declared provider in the table.
			createProviders(attributes);
			initializeProviders();
		}

		private ProvidersContainer(ChartElementContainer owner)
		{
			if (owner == null) throw new ArgumentNullException("owner");

			_owner = owner;
			_providersTable = new Dictionary<Type, object>();
			_providers = new List<object>();
		}

		private void initializeProviders()
		{
			foreach (object provider in _providers)
			{
				ICustomInitialization customInitialization = provider as ICustomInitialization;
				if (customInitialization != null)
					customInitialization.Initialize(_owner);
			}
		}

		/// <summary>
		/// The constructor must exist, or an InvalidOperationException is thrown. Each listed
		/// interface must be implemented by the new object, or an InvalidCastException is thrown.
		/// An interface listed twice, even across attributes, makes Dictionary.Add throw.
		/// </summary>
		private void createProviders(ProviderAttribute[] attributes)
		{
			foreach (ProviderAttribute providerAttr in attributes)
			{
				Type[] argTypes = getArgumentTypes(providerAttr.Arguments);
				ConstructorInfo constructor = providerAttr.ServiceType.GetConstructor(argTypes);
				if (constructor == null)
					throw new InvalidOperationException("Cannot found constructor for specified arguments");
				object provider = constructor.Invoke(providerAttr.Arguments);

				_providers.Add(provider);

				foreach (Type type in providerAttr.Interfaces)
				{
					if (!type.IsInstanceOfType(provider))
						throw new InvalidCastException(
							string.Format("{0} do not implement {1} interface", provider.GetType().FullName, type.FullName)
							);
					_providersTable.Add(type, provider);
				}
			}
		}

		/// <summary>
		/// Types come from the runtime types of the values, so arguments {5, "x"} look for a public
		/// (int, string) constructor. A null argument cannot yield a type and fails here.
		/// </summary>
		private Type[] getArgumentTypes(object[] arguments)
		{
			if ((arguments == null) || (arguments.Length == 0))
				return Type.EmptyTypes;

			Type[] argTypes = new Type[arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
				argTypes[i] = arguments[i].GetType();

			return argTypes;
		}

		public static ProvidersContainer CreateContainer(ChartElementContainer owner)
		{
			if (owner == null) throw new ArgumentNullException("owner");

			ProviderAttribute[] attributes =
				(ProviderAttribute[])Attribute.GetCustomAttributes(owner.GetType(), typeof(ProviderAttribute));
			// When no attributes are declared, the container starts empty and no provider is
			// created or initialized.
			if (attributes.Length == 0)
				return new ProvidersContainer(owner);
			else
				return new ProvidersContainer(owner, attributes);
		}

		#region ICustomServiceProvider Members

		/// <summary>
		/// The lookup uses typeof(T) as an exact key, so an object registered under one interface
		/// is not found through a base interface. A missing type gives null.
		/// </summary>
		public T GetService<T>() where T : class
		{
			object provider;
			if (_providersTable.TryGetValue(typeof(T), out provider))
				return (T)provider;

			return null;
		}

		/// <summary>
		/// The table key is the compile-time T, not the object's runtime type. An object already
		/// held, for example one attached earlier under another type, is not initialized again. A
		/// type that already has an entry throws.
		/// </summary>
		public void AttachService<T>(T service) where T : class
		{
			bool attached = false;
			if (!_providers.Contains(service))
			{
				_providers.Add(service);
				attached = true;
			}

			object temp;
			if (_providersTable.TryGetValue(typeof(T), out temp))
				throw new InvalidOperationException("Service is already attached to a Chart Container.");
			_providersTable.Add(typeof(T), service);

			if (attached)
			{
				QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.Verify(_owner != null, "Providers' container owner should be set in constructor.");
				ICustomInitialization init = service as ICustomInitialization;
				if (init != null)
					init.Initialize(_owner);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// _providers is set to null afterwards, so a second Dispose does nothing.
			if (_providers != null)
			{
				foreach (object provider in _providers)
				{
					IDisposable disposable = provider as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}

				_providers = null;
			}
		}

		#endregion
	}
}
