/*
 * Holds the settings of a notification action: the e-mail group to notify and the window within
 * which duplicate notifications are suppressed. It adds setter checks, a default action name and
 * value-based equality.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Plugins.NotificationAction
{
	[Serializable]
	public class NotificationActionConfiguration : ActionConfigurationBase
	{
		private string _emailGroup;
		private string _actionNameInternal;
		/// <summary>
		/// The default window is five minutes; a zero window is also accepted by the setter.
		/// </summary>
		private TimeSpan _suppressDuplicateTimeSpan = TimeSpan.FromMinutes(5);
		public const string ActionComponentName= "Notification Action";

		//Serialization constructor
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public NotificationActionConfiguration()
		{
		}

		protected override string ActionNameInternal
		{
			get
			{
				// When no name has been assigned, the field is lazily set to the component name;
				// this getter is the only place in the class that writes the field.
				if (_actionNameInternal == null)
				{
					_actionNameInternal = ActionComponentName;
				}
				return _actionNameInternal;
			}
		}

		[DisplayName("E-mail group")]
		[Description("E-mail address where e-mail notification will be sent.")]
		[Category("Input/Output")]
		public string EmailGroup
		{
			get { return _emailGroup; }
			set
			{
				// Null and empty values are rejected, but the field itself stays null until a
				// value is first set.
				QUAREVIAUtils.Verify(!string.IsNullOrEmpty(value), "E-mail group name cannot be null or empty.");
				_emailGroup = value;
			}
		}

		[DisplayName("Suppress Duplicate Time Span")]
		[Description("Sets the time interval when duplicate notifications will be suppressed.")]
		[Category("Input/Output")]
		public SerializableTimeSpan SuppressDuplicateTimeSpan
		{
			get { return _suppressDuplicateTimeSpan; }
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
				// The null check runs first; zero is allowed and negative spans are rejected.
				QUAREVIAUtils.VerifyArgument(value >= TimeSpan.Zero, "Value must be non negative!");
				this._suppressDuplicateTimeSpan = value;
			}
		}

		public override bool Equals(object obj)
		{
			// Compares field values through ObjectUtil; an object of another type is passed in as
			// null.
			return ObjectUtil.AreEqual(this, obj as NotificationActionConfiguration, ObjectEqualityMode.CompareByValues);
		}

		public override int GetHashCode()
		{
			// The hash is constant, so objects that Equals finds equal by value always hash alike
			// even after their fields change.
			return 0;
		}

		public override string ToString()
		{
			return ObjectUtil.ToString(this);
		}
	}
}
