/*
 * Base property descriptor whose component and property types are fixed at construction, while
 * subclasses supply GetValue and SetValue. Read-only state and reset behaviour both come from the
 * attributes passed in, and values are never marked for serialization.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    public abstract class SimplePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// With no attributes given, an empty array is passed, so the row is writable and cannot be
        /// reset.
        /// </summary>
        protected SimplePropertyDescriptor(Type componentType, string name, Type propertyType)
        :
            this(componentType, name, propertyType, new Attribute[0])
        {}

        protected SimplePropertyDescriptor(Type componentType, string name, Type propertyType, Attribute[] attributes)
        :
            base(name, attributes)
        {
            // Both types are required, and a null is rejected before any field is set.
            QUAREVIAUtils.VerifyArgumentNotNull(componentType, "componentType");
            QUAREVIAUtils.VerifyArgumentNotNull(propertyType, "propertyType");
            _componentType = componentType;
            _propertyType = propertyType;
        }

        public override Type ComponentType
        {
            get { return _componentType; }
        }

        public override bool IsReadOnly
        {
            // The descriptor is read-only only when its attributes include ReadOnly(true).
            get { return Attributes.Contains(ReadOnlyAttribute.Yes); }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        /// <summary>
        /// Reset is offered only when a DefaultValueAttribute exists and the current value differs
        /// from that default.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            DefaultValueAttribute attr = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            if (attr == null)
                return false;
            // A DefaultValueAttribute may carry a null value.
            return !Equals(attr.Value, GetValue(component));
        }

        /// <summary>
        /// Writes the default value through the subclass's SetValue; without a
        /// DefaultValueAttribute nothing happens.
        /// </summary>
        public override void ResetValue(object component)
        {
            DefaultValueAttribute defaultAttribute = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            if (defaultAttribute != null)
                SetValue(component, defaultAttribute.Value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        readonly Type _componentType;

        readonly Type _propertyType;
    }
}
