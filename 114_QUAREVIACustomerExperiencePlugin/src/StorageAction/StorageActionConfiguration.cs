/*
 * Configuration for the storage action, whose action name falls back to the public component name
 * constant.
 */
using System;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Plugins.StorageAction
{
	[Serializable]
	public class StorageActionConfiguration : ActionConfigurationBase
	{
		public const string ActionComponentName = "Storage Action";

		/// <summary>
		/// On first read, fills the backing field with ActionComponentName; a value already in the
		/// field is returned unchanged.
		/// </summary>
		protected override string ActionNameInternal
		{
			get
			{
				if ( _actionNameInternal == null )
				{
					_actionNameInternal = ActionComponentName;
				}
				return _actionNameInternal;
			}
		}

		private string _actionNameInternal;
	}
}
