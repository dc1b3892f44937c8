using System.Reflection;
using System.Text;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Text dumps of objects for logs and debugging.</summary>
    public static class DumpToStringUtil
    {
        /// <summary>
        /// The type name followed by the public instance fields and readable properties with their
        /// values, e.g. <c>Order { Id = 5, Side = Buy }</c>.
        /// </summary>
        public static string DumpPublicMembers(object value)
        {
            if (value == null)
            {
                return "null";
            }

            var builder = new StringBuilder(value.GetType().Name);
            builder.Append(" {");
            bool first = true;
            foreach (MemberInfo member in value.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
            {
                object memberValue;
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                if (field != null)
                {
                    memberValue = field.GetValue(value);
                }
                else if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    memberValue = property.GetValue(value, null);
                }
                else
                {
                    continue;
                }

                builder.Append(first ? " " : ", ").Append(member.Name).Append(" = ").Append(memberValue.ToDisplayString());
                first = false;
            }
            builder.Append(" }");
            return builder.ToString();
        }
    }
}
