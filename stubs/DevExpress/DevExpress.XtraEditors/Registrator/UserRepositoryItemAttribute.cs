// Stands in for the DevExpress library: marks a custom repository item and names its registration method.
using System;

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Marks a custom repository item; <see cref="RegistrationMethodName"/> names its static method that registers the editor kind.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UserRepositoryItemAttribute : Attribute
    {
        /// <summary>Marks a class with the name of its registration method.</summary>
        public UserRepositoryItemAttribute(string registrationMethodName)
        {
            RegistrationMethodName = registrationMethodName;
        }

        /// <summary>The name of the static registration method.</summary>
        public string RegistrationMethodName { get; }
    }
}
