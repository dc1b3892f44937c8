using System;
using System.Collections.Generic;
using System.Reflection;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents component register.
	/// </summary>
	public static class ComponentRegister
	{
		/// <summary>
		/// Runs on first use of the class. If registration throws, every later access to the class
		/// throws TypeInitializationException for the rest of the AppDomain.
		/// </summary>
		static ComponentRegister()
		{
			registerComponents();
		}

		private static void registerComponents()
		{
			// Components are discovered only in this assembly, loaded by its name.
			Assembly plugins = Assembly.Load("QUAREVIA.CustomerExperience.Plugins");

			QUAREVIAUtils.VerifyNotNull(plugins, "Plug-ins assembly not found.");
			foreach (var pluginType in plugins.GetTypes())
			{
				if (!typeof(BaseComponent).IsAssignableFrom(pluginType))
				{
					continue;
				}

				var componentDescriptionAttribute = Util.GetAttribute<ComponentDescriptionAttribute>(pluginType);
				// Types without the attribute are ignored even if they derive from BaseComponent.
				if (componentDescriptionAttribute == null)
				{
					continue;
				}

				// A BaseComponent subclass that is neither an external component nor an agent
				// plugin gets no descriptor.
				if (typeof (BaseExternalComponent).IsAssignableFrom(pluginType))
				{
					// The descriptor must be added before the instance is created, because the
					// BaseComponent constructor reads it back to set ID and name. A duplicate ID
					// within one kind makes Add throw.
					_componentDescriptors.Add(pluginType, new ComponentDescriptor(componentDescriptionAttribute, ActionSourceKind.ExternalComponent));
					// The type needs a public parameterless constructor and must not be abstract,
					// or Activator throws.
					var externalComponent = (BaseExternalComponent)Activator.CreateInstance(pluginType);
					_registeredExternalComponents.Add(componentDescriptionAttribute.ID, externalComponent);
				}
				else if (typeof (BaseAgentPlugin).IsAssignableFrom(pluginType))
				{
					_componentDescriptors.Add(pluginType, new ComponentDescriptor(componentDescriptionAttribute, ActionSourceKind.AgentPluginCaptureElement));
					var agentComponent = (BaseAgentPlugin)Activator.CreateInstance(pluginType);
					_registeredAgentComponents.Add(componentDescriptionAttribute.ID, agentComponent);
				}
			}
			
		}

		/// <summary>
		/// Gets all external components descriptors.
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<ComponentDescriptor> GetExternalComponentDescriptors()
		{
			return getComponentDescriptors(_registeredExternalComponents);
		}

		/// <summary>
		/// Gets all agent components descriptors.
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<ComponentDescriptor> GetAgentComponentDescriptors()
		{
			return getComponentDescriptors(_registeredAgentComponents);
		}

		private static IEnumerable<ComponentDescriptor> getComponentDescriptors<TComponent>(IDictionary<int, TComponent> components)
			where TComponent : BaseComponent
		{
			var descriptors = new List<ComponentDescriptor>();
			foreach (var component in components.Values)
			{
				// Every registered component's runtime type has a descriptor, since both are added
				// together.
				descriptors.Add(_componentDescriptors[component.GetType()]);
			}

			// A new list sorted by display name is returned on each call.
			descriptors.Sort(ComponentDescriptor.CompareDisplayNames);
			return descriptors;
		}

		/// <summary>
		/// Gets the external component.
		/// </summary>
		/// <param name="externalComponentID">The external component ID.</param>
		/// <param name="throwException">if set to <c>true</c> QUAREVIAException would be thrown if external component not found.</param>
		public static BaseExternalComponent GetExternalComponent(int externalComponentID, bool throwException = false)
		{
			BaseExternalComponent result;
			_registeredExternalComponents.TryGetValue(externalComponentID, out result);
			QUAREVIAUtils.Verify(!throwException || result != null, "External component not found by ID: {0}.", externalComponentID);
			return result;
		}

		/// <summary>
		/// Gets the agent component.
		/// </summary>
		/// <param name="agentComponentID">The agent component ID.</param>
		/// <param name="throwException">if set to <c>true</c> QUAREVIAException would be thrown if external component not found.</param>
		public static BaseAgentPlugin GetAgentComponent(int agentComponentID, bool throwException = false)
		{
			BaseAgentPlugin result;
			_registeredAgentComponents.TryGetValue(agentComponentID, out result);
			QUAREVIAUtils.Verify(!throwException || result != null, "Agent component not found by ID: {0}.", agentComponentID);
			return result;
		}

		/// <summary>
		/// Gets the agent component.
		/// </summary>
		/// <param name="agentComponentType">The agent component type.</param>
		public static BaseAgentPlugin GetAgentComponent(Type agentComponentType)
		{
			agentComponentType.VerifyArgumentNotNull("agentComponentType");
			ComponentDescriptor descriptor;
			if (_componentDescriptors.TryGetValue(agentComponentType, out descriptor))
			{
				// The descriptor's ID is looked up among agent components only.
				return GetAgentComponent(descriptor.ComponentID);
			}

			return null;
		}

		/// <summary>
		/// Gets the component descriptor.
		/// </summary>
		/// <param name="componentType">The component type.</param>
		/// <param name="throwException">if set to <c>true</c> QUAREVIAException would be thrown if component descriptor not found.</param>
		public static ComponentDescriptor GetComponentDescriptor(Type componentType, bool throwException)
		{
			// A null type with throwException true reaches TryGetValue, which throws
			// ArgumentNullException.
			if (componentType == null && !throwException)
			{
				return null;
			}

			ComponentDescriptor result;
			_componentDescriptors.TryGetValue(componentType, out result);
			QUAREVIAUtils.Verify(!throwException || result != null, "Component descriptor not found: {0}.", componentType);
			return result;
		}

		/// <summary>
		/// Gets the component descriptor.
		/// </summary>
		/// <param name="componentID">The component ID.</param>
		/// <param name="actionSourceKind">Kind of the action source.</param>
		/// <param name="throwException">if set to <c>true</c> [throw exception].</param>
		public static ComponentDescriptor GetComponentDescriptor(int componentID, ActionSourceKind actionSourceKind, bool throwException)
		{
			// A linear scan is used because IDs are unique only per kind. The same ID may exist
			// once as an external component and once as an agent plugin.
			foreach (var current in _componentDescriptors.Values)
			{
				if (current.ActionSourceKind == actionSourceKind && current.ComponentID == componentID)
				{
					return current;
				}
			}

			QUAREVIAUtils.Verify(!throwException, "Component descriptor not found: {0}:{1}.", actionSourceKind, componentID);
			return null;
		}

		private static readonly IDictionary<int, BaseExternalComponent> _registeredExternalComponents = new Dictionary<int, BaseExternalComponent>();
		private static readonly IDictionary<int, BaseAgentPlugin> _registeredAgentComponents = new Dictionary<int, BaseAgentPlugin>();
		private static readonly IDictionary<Type, ComponentDescriptor> _componentDescriptors = new Dictionary<Type, ComponentDescriptor>();
	}
}
