using System;
using System.Diagnostics;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents component descriptor.
	/// </summary>
	[Serializable]
	public class ComponentDescriptor
	{
		/// <summary>
		/// Gets the component ID.
		/// </summary>
		public int ComponentID
		{
			[DebuggerStepThrough]
			get { return _componentID; }
		}

		/// <summary>
		/// Gets display name;
		/// </summary>
		public string DisplayName
		{
			[DebuggerStepThrough]
			get { return _displayName; }
		}

		/// <summary>
		/// Gets the type of the common configuration.
		/// </summary>
		public Type CommonConfigurationType
		{
			[DebuggerStepThrough]
			get { return _commonConfigurationType; }
		}

		/// <summary>
		/// Gets the type of the Pac configuration.
		/// </summary>
		public Type PacConfigurationType
		{
			[DebuggerStepThrough]
			get { return _pacConfigurationType; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is remote.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is remote; otherwise, <c>false</c>.
		/// </value>
		public bool IsRemote
		{
			[DebuggerStepThrough]
			get { return _isRemote; }
		}

		/// <summary>
		/// Gets the type of the action source.
		/// </summary>
		/// <value>
		/// The type of the action source.
		/// </value>
		public ActionSourceKind ActionSourceKind
		{
			[DebuggerStepThrough]
			get { return _actionSourceKind; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDescriptor"/> class.
		/// </summary>
		/// <param name="componentDescriptionAttribute">The component description attribute.</param>
		/// <param name="actionSourceKind">Kind of the action source.</param>
		public ComponentDescriptor(ComponentDescriptionAttribute componentDescriptionAttribute, ActionSourceKind actionSourceKind)
		{
			componentDescriptionAttribute.VerifyArgumentNotNull("componentDescriptionAttribute");
			
			// The attribute values are copied into readonly fields, so later changes to the
			// attribute's settable properties do not reach the descriptor.
			_componentID = componentDescriptionAttribute.ID;
			_displayName = componentDescriptionAttribute.DisplayName;
			_commonConfigurationType = componentDescriptionAttribute.CommonConfigurationType;
			_pacConfigurationType = componentDescriptionAttribute.PacConfigurationType;
			_isRemote = componentDescriptionAttribute.IsRemote;
			// The kind is not part of the attribute. The register passes it according to the
			// component's base class.
			_actionSourceKind = actionSourceKind;
		}

		///<inheritdoc/>
		public override string ToString()
		{
			// Only the display name is shown; ID and kind are omitted.
			return string.Format("Name='{0}'", DisplayName);
		}

		/// <summary>
		/// Compares <paramref name="descriptor1"/> and <paramref name="descriptor2"/> using <see cref="DisplayName"/>.
		/// </summary>
		/// <param name="descriptor1"></param>
		/// <param name="descriptor2"></param>
		/// <returns></returns>
		public static int CompareDisplayNames(ComponentDescriptor descriptor1, ComponentDescriptor descriptor2)
		{
			// Ordering ignores case and uses the invariant culture, so "agent" and "Agent" compare
			// equal, and a null descriptor throws. List.Sort is unstable, so equal names keep no
			// fixed order.
			return StringComparer.InvariantCultureIgnoreCase.Compare(
				descriptor1.EnsureArgumentNotNull("descriptor1").DisplayName,
				descriptor2.EnsureArgumentNotNull("descriptor2").DisplayName);
		}

		private readonly int _componentID;
		private readonly string _displayName;
		private readonly Type _commonConfigurationType;
		private readonly Type _pacConfigurationType;
		private readonly bool _isRemote;
		private readonly ActionSourceKind _actionSourceKind;
	}
}
