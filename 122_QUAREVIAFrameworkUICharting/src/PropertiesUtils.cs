#region Using Directives

using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.Utility;

#endregion Using Directives

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Provides not mutable access to the render properties.
    /// </summary>
    public static class PropertiesUtils
    {
        /// <summary>
        /// Returns render property value for the specified property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertiesProvider">Render properties provider. Typically this is Viewport instance.</param>
        /// <param name="property">Property name whose value needs to be retrieved.</param>
        /// <returns>Render property value for the given property.</returns>
        public static T GetProperty<T>(this IRenderPropertiesProvider propertiesProvider, RenderProperty property)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(propertiesProvider, "propertiesProvider");

            // A null from the indexer means the property is undefined in this provider.
            object value = propertiesProvider[property];

            // An undefined property fails verification with the provider type and property name
            // instead of returning null.
            QUAREVIAUtils.Verify(value != null, string.Format("{0} {1} is undefined within paint context",
                propertiesProvider.GetType().ToString(),
                property.ToString()));

            // Throws InvalidCastException when the stored value is not a T. A boxed value type
            // must unbox to exactly its own type, so a boxed int cannot be read as double.
            return (T)value;
        }

        /// <summary>
        /// Returns render property value for the specified property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="property">Property name whose value needs to be retrieved.</param>
        /// <param name="propertiesProvider">Render properties provider.  Typically this is Viewport instance.</param>
        /// <returns>Render property value for the given property or default(T) if the property is undefined.</returns>
        public static T GetPropertyOrDefault<T>(this IRenderPropertiesProvider propertiesProvider, RenderProperty property)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(propertiesProvider, "propertiesProvider");

            object value = propertiesProvider[property];
            if (value == null)
            {
                // For value types this returns zero, so an unset property cannot be told apart
                // from one set to zero.
                return default(T);
            }
            return (T)value;
        }
    }
}
