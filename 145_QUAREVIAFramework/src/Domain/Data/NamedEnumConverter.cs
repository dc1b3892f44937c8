using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Converts the members of an enum to and from text, using the text of their
    /// <see cref="DescriptionAttribute"/> where one is given and their name otherwise.
    /// </summary>
    public class NamedEnumConverter : EnumConverter
    {
        /// <summary>
        /// Creates the converter of the given enum type.
        /// </summary>
        public NamedEnumConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Converts a member to its description or name.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value))
            {
                string name = Enum.GetName(EnumType, value);
                if (name != null)
                    return getText(EnumType.GetField(name));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts a description or a name to the member.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (string.Equals(getText(field), text, StringComparison.Ordinal))
                        return field.GetValue(null);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private static string getText(FieldInfo field)
        {
            var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : field.Name;
        }
    }
}
