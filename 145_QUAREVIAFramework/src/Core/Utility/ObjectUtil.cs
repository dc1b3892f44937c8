/*
 * Compares and prints plain data objects by reflection. AreEqual settles identical references,
 * nulls and differing runtime types first, then runs the member getters that GetMembers yields for
 * the chosen mode and stops at the first unequal pair. Every mode except SimpleComparison passes
 * that pair to AreValuesEqual, which walks sequences element by element and recurses into nested
 * ones. ToString does not use the equality path; it lists the public readable properties that take
 * no index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Reflection-based Equals and ToString for plain data classes (configurations): two objects
    /// are equal when they have the same type and their members are equal.
    /// </summary>
    public static class ObjectUtil
    {
        /// <summary>Compares with <see cref="ObjectEqualityMode.SimpleComparison"/>.</summary>
        public static bool AreEqual(object first, object second)
        {
            return AreEqual(first, second, ObjectEqualityMode.SimpleComparison);
        }

        /// <summary>
        /// Whether <paramref name="first"/> and <paramref name="second"/> are the same object, or of
        /// the same type with equal members as <paramref name="mode"/> selects them.
        /// </summary>
        public static bool AreEqual(object first, object second, ObjectEqualityMode mode)
        {
            // One shared reference, including two nulls, is equal without reading any member.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // The runtime types must match exactly, so an instance of a derived class never equals
            // a base instance, even when their fields are equal.
            if (first == null || second == null || first.GetType() != second.GetType())
            {
                return false;
            }

            foreach (Func<object, object> getter in GetMembers(first.GetType(), mode))
            {
                object firstValue = getter(first);
                object secondValue = getter(second);
                // Under SimpleComparison, two distinct List<int> objects holding {1, 2} differ,
                // because List uses reference equality; the other modes compare their elements and
                // find them equal.
                bool equal = mode == ObjectEqualityMode.SimpleComparison
                    ? Equals(firstValue, secondValue)
                    : AreValuesEqual(firstValue, secondValue);
                if (!equal)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Lists the type name and the public properties with their values.</summary>
        public static string ToString(object value)
        {
            if (value == null)
            {
                return "null";
            }

            Type type = value.GetType();
            var builder = new StringBuilder(type.Name);
            builder.Append(" {");
            bool first = true;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanRead || property.GetIndexParameters().Length != 0)
                {
                    continue;
                }

                builder.Append(first ? " " : ", ");
                first = false;
                object propertyValue = property.GetValue(value, null);
                builder.Append(property.Name).Append(" = ");
                // A string is excluded so that it prints as text rather than as a sequence of
                // characters.
                if (propertyValue is IEnumerable sequence && !(propertyValue is string))
                {
                    builder.Append('[').Append(sequence.EnumerableToString()).Append(']');
                }
                else
                {
                    builder.Append(propertyValue ?? "null");
                }
            }
            builder.Append(" }");
            return builder.ToString();
        }

        /// <summary>
        /// Getters are produced lazily, so AreEqual stops reflecting as soon as one member differs.
        /// </summary>
        private static IEnumerable<Func<object, object>> GetMembers(Type type, ObjectEqualityMode mode)
        {
            if (mode == ObjectEqualityMode.PublicFieldsAndProperties)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    yield return field.GetValue;
                }
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        // Each lambda keeps the property of its own iteration.
                        PropertyInfo current = property;
                        yield return target => current.GetValue(target, null);
                    }
                }
                yield break;
            }

            // Walks from the type up to, but not including, object; DeclaredOnly makes each level
            // return only its own fields, so no field is read twice.
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field.GetValue;
                }
            }
        }

        /// <summary>
        /// Strings and non-sequences, including a string compared with a list, fall through to
        /// Equals.
        /// </summary>
        private static bool AreValuesEqual(object first, object second)
        {
            if (first is IEnumerable firstSequence && second is IEnumerable secondSequence
                && !(first is string) && !(second is string))
            {
                IEnumerator firstEnumerator = firstSequence.GetEnumerator();
                IEnumerator secondEnumerator = secondSequence.GetEnumerator();
                while (true)
                {
                    bool firstHasMore = firstEnumerator.MoveNext();
                    bool secondHasMore = secondEnumerator.MoveNext();
                    // Sequences of unequal length differ: with {1, 2} and {1, 2, 3}, the third
                    // MoveNext gives false and true.
                    if (firstHasMore != secondHasMore)
                    {
                        return false;
                    }
                    // Both sequences ended together with all their elements equal, so two empty
                    // sequences are equal too.
                    if (!firstHasMore)
                    {
                        return true;
                    }
                    if (!AreValuesEqual(firstEnumerator.Current, secondEnumerator.Current))
                    {
                        return false;
                    }
                }
            }
            return Equals(first, second);
        }
    }
}
