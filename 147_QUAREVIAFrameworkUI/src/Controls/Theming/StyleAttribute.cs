using System;

namespace QUAREVIA.Framework.UI.Controls.Theming
{
    /// <summary>
    /// Marks a colour or font property of a style class as part of the visual theme, next to its
    /// <c>[Category]</c> and <c>[Description]</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class StyleAttribute : Attribute
    {
    }
}
