using System;
using System.Collections.Generic;
using System.Reflection;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Base of classes that are equal when they are of the same type and all their instance
    /// fields (also those of base classes) are equal. Derived classes get Equals, GetHashCode and
    /// ToString from here, so that, for example, two data mappers built with the same settings
    /// serve one cached subscription.
    /// </summary>
    public abstract class EquatableType : IEquatable<EquatableType>
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fieldsByType = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Instances are equal when they are of the same type and their fields are equal.
        /// </summary>
        public bool Equals(EquatableType other)
        {
            if (ReferenceEquals(other, null) || other.GetType() != GetType())
                return false;
            if (ReferenceEquals(other, this))
                return true;

            foreach (FieldInfo field in getFields(GetType()))
            {
                if (!Equals(field.GetValue(this), field.GetValue(other)))
                    return false;
            }
            return true;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as EquatableType);
        }

        /// <summary>
        /// Combines the type and the values of the fields.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, GetType());
            foreach (FieldInfo field in getFields(GetType()))
                hash = HashCodeUtility.hash(hash, field.GetValue(this));
            return hash;
        }

        /// <summary>
        /// Returns the type and the values of the fields, for logs.
        /// </summary>
        public override string ToString()
        {
            var toString = new ToStringUtility(GetType());
            foreach (FieldInfo field in getFields(GetType()))
                toString.Append(field.Name, field.GetValue(this));
            return toString.ToString();
        }

        private static FieldInfo[] getFields(Type type)
        {
            lock (_fieldsByType)
            {
                FieldInfo[] fields;
                if (!_fieldsByType.TryGetValue(type, out fields))
                {
                    var list = new List<FieldInfo>();
                    for (Type current = type; current != null && current != typeof(EquatableType); current = current.BaseType)
                    {
                        list.AddRange(current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                    }
                    fields = list.ToArray();
                    _fieldsByType.Add(type, fields);
                }
                return fields;
            }
        }
    }
}
