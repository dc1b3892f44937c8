// Part of the stand-in for the Syncfusion Windows Forms grid (Syncfusion.Grid.Windows), in the
// Syncfusion.ComponentModel namespace (which part 101 imports): finds the properties of a bound
// list's items, by which grid columns read their values.

using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.ComponentModel
{
    /// <summary>
    /// Item properties of bound lists.
    /// </summary>
    internal static class ListItemProperties
    {
        /// <summary>
        /// The properties of the items of <paramref name="list"/> (a typed list, such as a
        /// BindingSource or DataView, names them itself); null for no list.
        /// </summary>
        internal static PropertyDescriptorCollection Of(IList list)
        {
            return list != null ? ListBindingHelper.GetListItemProperties(list) : null;
        }

        /// <summary>
        /// The property named <paramref name="name"/> (in any case), or null.
        /// </summary>
        internal static PropertyDescriptor Find(PropertyDescriptorCollection properties, string name)
        {
            return properties != null && !string.IsNullOrEmpty(name) ? properties.Find(name, true) : null;
        }
    }
}
