namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>How <see cref="ObjectUtil.AreEqual(object, object, ObjectEqualityMode)"/> compares two objects.</summary>
    public enum ObjectEqualityMode
    {
        /// <summary>Every instance field (of any visibility) is compared with <see cref="object.Equals(object, object)"/>.</summary>
        SimpleComparison = 0,

        /// <summary>As <see cref="SimpleComparison"/>, but fields holding collections are compared element by element.</summary>
        CompareByValues = 1,

        /// <summary>Public fields and readable public properties are compared; collections element by element.</summary>
        PublicFieldsAndProperties = 2,
    }
}
