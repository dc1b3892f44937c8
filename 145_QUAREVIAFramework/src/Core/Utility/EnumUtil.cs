using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Helpers over enums: flag tests and changes, parsing that does not throw, the list of
    /// values and the text of a value's <see cref="DescriptionAttribute"/>.
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>Whether <paramref name="value"/> has any bit of <paramref name="flags"/> set.</summary>
        public static bool Contains<T>(this T value, T flags) where T : struct, Enum
        {
            return (ToBits(value) & ToBits(flags)) != 0;
        }

        /// <summary>Whether <paramref name="value"/> has every bit of <paramref name="flags"/> set.</summary>
        public static bool ContainsAll<T>(this T value, T flags) where T : struct, Enum
        {
            ulong bits = ToBits(flags);
            return (ToBits(value) & bits) == bits;
        }

        /// <summary>Returns <paramref name="value"/> with the bits of <paramref name="flags"/> set or cleared.</summary>
        public static T SetFlag<T>(this T value, T flags, bool set = true) where T : struct, Enum
        {
            ulong bits = set ? ToBits(value) | ToBits(flags) : ToBits(value) & ~ToBits(flags);
            return (T)Enum.ToObject(typeof(T), bits);
        }

        /// <summary>All values of <typeparamref name="T"/> in declaration order.</summary>
        public static List<T> GetValues<T>() where T : struct
        {
            return new List<T>((T[])Enum.GetValues(typeof(T)));
        }

        /// <summary>
        /// The text of the <see cref="DescriptionAttribute"/> of <paramref name="value"/>, or its
        /// name when it has none.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                {
                    return attribute.Description;
                }
            }
            return name;
        }

        /// <summary>The description of <paramref name="value"/>, or an empty string when it has no value.</summary>
        public static string GetEnumDescription<T>(this T? value) where T : struct, Enum
        {
            return value.HasValue ? GetEnumDescription((Enum)(object)value.Value) : string.Empty;
        }

        /// <summary>
        /// Parses <paramref name="text"/> as a value of <paramref name="enumType"/>; returns false
        /// (and null) when it is not one.
        /// </summary>
        public static bool TryParse(Type enumType, string text, out Enum result, bool ignoreCase)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(enumType, "enumType");
            result = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            try
            {
                result = (Enum)Enum.Parse(enumType, text.Trim(), ignoreCase);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// Parses <paramref name="text"/> into <paramref name="result"/>; leaves it unchanged and
        /// returns false when the text is not a value of <typeparamref name="T"/>.
        /// </summary>
        public static bool TryParse<T>(string text, ref T result, bool ignoreCase) where T : struct
        {
            if (TryParse(typeof(T), text, out Enum parsed, ignoreCase))
            {
                result = (T)(object)parsed;
                return true;
            }
            return false;
        }

        /// <summary>Parses <paramref name="text"/>, or returns <paramref name="defaultValue"/> when it is not a value of <typeparamref name="T"/>.</summary>
        public static T EnumSafeParse<T>(string text, T defaultValue) where T : struct
        {
            T result = defaultValue;
            return TryParse(text, ref result, true) ? result : defaultValue;
        }

        private static ulong ToBits<T>(T value) where T : struct
        {
            switch (Type.GetTypeCode(Enum.GetUnderlyingType(typeof(T))))
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    return unchecked((ulong)Convert.ToInt64(value));
                default:
                    return Convert.ToUInt64(value);
            }
        }
    }
}
