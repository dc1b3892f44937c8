namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    using QUAREVIA.Framework.Core.PreferencesContract.Converters;

    /// <summary>
    /// A <see cref="PreferenceAttribute"/> property of a consumer with the conversion of its value
    /// to stored text: the property's <see cref="ConverterAttribute"/> converter when it has one;
    /// for arrays the elements' texts joined by ';'; otherwise the type converter of the property's
    /// type with the invariant culture.
    /// </summary>
    internal sealed class PreferenceProperty
    {
        private const char ARRAY_SEPARATOR = ';';

        private readonly PropertyInfo _property;
        private readonly PreferenceAttribute _attribute;
        private readonly IPreferenceValueConverter _converter;

        public PreferenceProperty(PropertyInfo property, PreferenceAttribute attribute)
        {
            _property = property;
            _attribute = attribute;
            Name = string.IsNullOrEmpty(attribute.Name) ? property.Name : attribute.Name;

            ConverterAttribute converterAttribute = (ConverterAttribute)Attribute.GetCustomAttribute(property, typeof(ConverterAttribute), true);
            if (converterAttribute != null)
            {
                _converter = (IPreferenceValueConverter)Activator.CreateInstance(converterAttribute.ConverterType, true);
            }
        }

        /// <summary>
        /// Name of the stored value.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Whether the attribute gives a value for the case nothing is stored.
        /// </summary>
        public bool HasDefaultValue
        {
            get { return _attribute.DefaultValue != null; }
        }

        /// <summary>
        /// The stored text of the property's value on <paramref name="consumer"/>.
        /// </summary>
        public string GetText(object consumer)
        {
            object value = _property.GetValue(consumer, null);
            if (_converter != null)
            {
                return _converter.Serialize(value);
            }

            Type type = _property.PropertyType;
            if (type.IsArray)
            {
                Array array = (Array)value;
                if (array == null)
                {
                    return string.Empty;
                }

                string[] texts = new string[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    texts[i] = toText(type.GetElementType(), array.GetValue(i));
                }

                return string.Join(ARRAY_SEPARATOR.ToString(), texts);
            }

            return toText(type, value);
        }

        /// <summary>
        /// Sets the property on <paramref name="consumer"/> to the value of a stored text.
        /// </summary>
        public void SetText(object consumer, string text)
        {
            object value;
            Type type = _property.PropertyType;
            if (_converter != null)
            {
                value = _converter.Deserialize(text);
            }
            else if (type.IsArray)
            {
                string[] texts = string.IsNullOrEmpty(text) ? new string[0] : text.Split(ARRAY_SEPARATOR);
                Array array = Array.CreateInstance(type.GetElementType(), texts.Length);
                for (int i = 0; i < texts.Length; i++)
                {
                    array.SetValue(fromText(type.GetElementType(), texts[i]), i);
                }

                value = array;
            }
            else
            {
                value = fromText(type, text);
            }

            _property.SetValue(consumer, value, null);
        }

        /// <summary>
        /// Sets the property on <paramref name="consumer"/> to the attribute's default value.
        /// </summary>
        public void SetDefault(object consumer)
        {
            object value = _attribute.DefaultValue;
            Type type = _property.PropertyType;
            if (!type.IsInstanceOfType(value))
            {
                value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            _property.SetValue(consumer, value, null);
        }

        private static string toText(Type type, object value)
        {
            return TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
        }

        private static object fromText(Type type, string text)
        {
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
