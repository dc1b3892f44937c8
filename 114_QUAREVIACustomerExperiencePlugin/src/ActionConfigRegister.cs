/*
 * Keeps a fixed registry of the external action components and answers lookups against it. The
 * static constructor fills one private list with a descriptor per action, pairing its numeric
 * component ID and display name with the configuration type used to build its default settings.
 * The lookups scan that list in order, either by component ID to create a default configuration
 * instance or by configuration type to find the matching descriptor. Nothing is added to the list
 * after the static constructor runs.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.NotificationAction;
using QUAREVIA.CustomerExperience.Plugins.StorageAction;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins
{
	#region Action configuration register

	public static class ActionConfigRegister
	{
		#region Constructor

		/// <summary>
		/// Runs once before first use of the class, so every lookup sees both entries: storage and
		/// notification actions, each marked remote and sourced as an external component.
		/// </summary>
		static ActionConfigRegister( )
		{
			_actionComponentDescriptors = new List< ComponentDescriptor >( );

			_actionComponentDescriptors.Add( new ComponentDescriptor( new ComponentDescriptionAttribute( (int)ActionComponentID.StorageAction,
																										  "Storage Action" ) { PacConfigurationType = typeof( StorageActionConfiguration ),
																															   IsRemote = true },
																	  ActionSourceKind.ExternalComponent ) );
			_actionComponentDescriptors.Add( new ComponentDescriptor( new ComponentDescriptionAttribute( (int)ActionComponentID.NotificationAction,
																										  "Notification Action" ) { PacConfigurationType = typeof( NotificationActionConfiguration ),
																																	IsRemote = true },
																	  ActionSourceKind.ExternalComponent ) );
		}

		#endregion

		#region Public members

		public static IEnumerable< ComponentDescriptor > GetActionComponentDescriptors( )
		{
			return _actionComponentDescriptors;
		}

		/// <summary>
		/// Finds the first descriptor whose ComponentID equals the enum's integer value and creates
		/// its configuration type with the parameterless constructor.
		/// </summary>
		public static ActionConfigurationBase CreateActionComponentDefaultPacConfiguration( ActionComponentID actionComponentID )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( actionComponentID, "actionComponentID" );

			foreach ( ComponentDescriptor descriptor in _actionComponentDescriptors )
			{
				if ( descriptor.ComponentID == (int)actionComponentID )
				{
					// Yields null instead of throwing if the created object does not derive from
					// ActionConfigurationBase.
					return Activator.CreateInstance( descriptor.PacConfigurationType ) as ActionConfigurationBase;
				}
			}

			// Reached for any ID that is not registered, so callers must handle a null result.
			return null;
		}

		/// <summary>
		/// Matching uses exact type equality, so a subclass of a registered configuration type does
		/// not match.
		/// </summary>
		public static ComponentDescriptor GetActionComponentDescriptorByConfigurationType( Type configurationType )
		{
			QUAREVIAUtils.VerifyArgumentNotNull( configurationType, "configurationType" );

			foreach ( ComponentDescriptor descriptor in _actionComponentDescriptors )
			{
				if ( descriptor.PacConfigurationType == configurationType )
				{
					return descriptor;
				}
			}

			// Signals the failed lookup through the verification helper; the null return applies
			// only if that call does not throw.
			QUAREVIAUtils.Verify( false, "Component descriptor not found by configuration type: {0}.", configurationType );
			return null;
		}

		#endregion

		#region Private members

		/// <summary>
		/// Filled only by the static constructor; GetActionComponentDescriptors hands out this same
		/// list rather than a copy.
		/// </summary>
		private static readonly List< ComponentDescriptor > _actionComponentDescriptors;

		#endregion
	}

	#endregion
}
