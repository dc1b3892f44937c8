/*
 * Supplies the "(new)" placeholder row that an editable collection view shows after its items.
 * Writing a value through this row appends the value to the list and raises the value-changed
 * event.
 */
using System;
using System.Collections;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    /// <summary>Exposes ability to add a new value into IList collection interface.</summary>
    public class AddNewValuePropertyDescriptor : SimplePropertyDescriptor, INewValuePropertyDescriptor
    {
        /// <summary>Initializes new instance of <see cref="AddNewValuePropertyDescriptor"/> class.</summary>
        public AddNewValuePropertyDescriptor(Type collectionType, Type elementType)
        :
            base(collectionType, NewRowCaption, elementType, null)
        {}

        public const string NewRowCaption = "(new)";

        public override object GetValue(object instance)
        {
            // The placeholder row never holds a value of its own, so reading it always yields
            // null.
            return null;
        }

        public override void SetValue(object collectionInstance, object value)
        {
            // A non-IList target, a null value or an empty string is ignored. Any other value is
            // added at the end, e.g. 5 into a List<double?>.
            if ((collectionInstance is IList) && (value != null))
                if (!(value is string) || !String.IsNullOrEmpty((string)value))
                {
                    ((IList)collectionInstance).Add(value);
                    OnValueChanged(collectionInstance, EventArgs.Empty);
                }
        }
    }
}
