/*
 * Lets a property grid show a list-valued property as one row per item, followed by a row for
 * adding an item. GetProperties builds an EditableCollectionPropertyDescriptorCollection with a
 * descriptor for each index. The trailing row is either an add-new row or, when the last item
 * reports itself new and not valid, an invalid new row bound to that last index. Item descriptors
 * read and write the list by their Index. Clearing an item removes it from both the list and the
 * row collection, and the later rows' indexes shift down so they stay aligned with the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Framework.Core.Utility;
using System.Collections;
using System.Security.Permissions;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.ComponentModel.Design;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    [HostProtection(SecurityAction.LinkDemand, SharedState = true)]
    public class EditableCollectionConverter : CollectionConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string) && value is ICollection)
            {
                // A collection shown as text becomes its item count, e.g. a three-element list
                // yields "(3 items)". Every other case goes to the base converter.
                return String.Format("({0} items)", ((ICollection)value).Count);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Only IList values can be edited, because rows reach items by position.
            QUAREVIAUtils.VerifyArgument(value is IList, "'value' must implement IList intrface.");
            
            IList list = (IList)value;
            EditableCollectionPropertyDescriptorCollection collection = new EditableCollectionPropertyDescriptorCollection();
            int itemCount = list.Count;
            Type collectionType = value.GetType();
            Type elementType;
            // For a generic type such as List<string>, the element type is its single type
            // argument. For an array such as double[], it comes from GetElementType.
            if (collectionType.IsGenericType)
            {
                Type[] genericArguments = collectionType.GetGenericArguments();
                QUAREVIAUtils.Verify(genericArguments.Length == 1, "Only one generic argument is supported.");
                elementType = genericArguments[0];
            }
            else
                elementType = collectionType.GetElementType();
            if (itemCount > 0)
            {
                IEditableCollectionItemValidator tailItemValidator = null;
                // Every item except the last gets a plain item row. The last item is handled below
                // because its state decides which trailing row follows.
                for(int i = 0; i < itemCount - 1; i++)
                    collection.Add(new EditableCollectionItemPropertyDescriptor(context.PropertyDescriptor, collection, collectionType, elementType, i));
                // The last item is checked only when the element type implements the validator
                // interface; otherwise it counts as complete.
                if (typeof(IEditableCollectionItemValidator).IsAssignableFrom(elementType))
                    tailItemValidator = (IEditableCollectionItemValidator)list[itemCount - 1];

                // The condition amounts to "not (new and invalid)". A last item that is valid, or
                // invalid but not new, gets a normal row followed by an add-new row.
                if (tailItemValidator == null || tailItemValidator.IsValid || (!tailItemValidator.IsValid && !tailItemValidator.IsNew))
                {
                    collection.Add(new EditableCollectionItemPropertyDescriptor(context.PropertyDescriptor, collection, collectionType, elementType, itemCount - 1));
                    collection.Add(new AddNewValuePropertyDescriptor(collectionType, elementType));
                }
                else
                {
                    // A new item that is still invalid, e.g. a StringEditableCollectionItem with
                    // IsNew set and an empty Value, takes the "(new)" caption itself. No further
                    // add-new row is offered until it is filled in.
                    collection.Add(new InvalidNewValuePropertyDescriptor(context.PropertyDescriptor, collection, collectionType, elementType, itemCount - 1));
                }
            } else {
                // An empty list shows only the add-new row.
                collection.Add(new AddNewValuePropertyDescriptor(collectionType, elementType));
            }
            return collection;
        }

        /// <summary>
        /// Starts empty, and the converter adds rows in list order, so item row i matches list
        /// index i.
        /// </summary>
        public class EditableCollectionPropertyDescriptorCollection : PropertyDescriptorCollection
        {
            public EditableCollectionPropertyDescriptorCollection()
            : base(new PropertyDescriptor[0])
            {}

            /// <summary>
            /// Shifts each item row at or after the given position down by one. For example, after
            /// [1] is removed from rows [0],[1],[2], the former [2] reads index 1. Only Index
            /// changes; the row name built at construction stays as it was, and the add-new row has
            /// no index and is skipped.
            /// </summary>
            void DecrementIndexes(int startingIndex)
            {
                for(int i = startingIndex; i < Count; i++) 
                {
                    EditableCollectionItemPropertyDescriptor propertyDescriptor = base[i] as EditableCollectionItemPropertyDescriptor;
                    if (propertyDescriptor != null)
                        propertyDescriptor.Index--;
                }
            }

            /// <summary>
            /// Hides the base RemoveAt so that a removal through this type also re-aligns indexes.
            /// A call made through a PropertyDescriptorCollection reference reaches the base method
            /// instead.
            /// </summary>
            public new void RemoveAt(int index)
            {
                base.RemoveAt(index);
                DecrementIndexes(index);
            }
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Binds one grid row to a list position; by default the row name is the index in brackets,
        /// e.g. "[0]".
        /// </summary>
        private class EditableCollectionItemPropertyDescriptor : SimplePropertyDescriptor, IEditableCollectionItemPropertyDescriptor
        {
            /// <summary>
            /// The owning row collection, which this descriptor updates when its item is removed.
            /// </summary>
            EditableCollectionPropertyDescriptorCollection _parent;

            public EditableCollectionItemPropertyDescriptor(PropertyDescriptor parentPropertyDescriptor, EditableCollectionPropertyDescriptorCollection parent, 
                Type collectionType, Type elementType, int index)
            :
                this(parentPropertyDescriptor, parent, collectionType, elementType, index, string.Format("[{0}]", index))
            {}

            protected EditableCollectionItemPropertyDescriptor(PropertyDescriptor parentPropertyDescriptor, EditableCollectionPropertyDescriptorCollection parent,
                Type collectionType, Type elementType, int index, string name)
            :
                base(collectionType, name, elementType, null)
            {
                _parent = parent;
                Index = index;
                ParentPropertyDescriptor = parentPropertyDescriptor;
            }

            /// <summary>
            /// Settable so that the owning collection can shift it after an earlier row is removed.
            /// </summary>
            public int Index { get; set; }

            public PropertyDescriptor ParentPropertyDescriptor { get; private set; }

            /// <summary>
            /// An out-of-range index or a non-list component reads as null instead of throwing.
            /// </summary>
            public override object GetValue(object instance)
            {
                if (instance is IList)
                {
                    IList collection = (IList)instance;
                    if (Index < collection.Count && Index > -1)
                        return collection[Index];
                }
                return null;
            }

            public override void SetValue(object instance, object value)
            {
                if (instance is IList)
                {
                    IList collection = (IList)instance;
                    if (Index < collection.Count && Index > -1)
                    {
                        // Setting null or an empty string deletes the item rather than storing an
                        // empty value.
                        if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
                        {
                            collection.RemoveAt(Index);
                            // The list is changed first and then the rows, both at the same index,
                            // so the two stay in step and the later rows are renumbered.
                            _parent.RemoveAt(Index);
                        }
                        else
                            collection[Index] = value;
                    }
                    // Raised for any list target, even when the index was out of range and nothing
                    // changed.
                    OnValueChanged(instance, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// An item row shown under the "(new)" caption. It still reads and writes its own list
        /// index, and it implements INewValuePropertyDescriptor just as the add-new row does.
        /// </summary>
        private class InvalidNewValuePropertyDescriptor : EditableCollectionItemPropertyDescriptor, INewValuePropertyDescriptor
        {
            public InvalidNewValuePropertyDescriptor(PropertyDescriptor parentPropertyDescriptor, EditableCollectionPropertyDescriptorCollection parent, 
                    Type collectionType, Type elementType, int index)
            : 
                base(parentPropertyDescriptor, parent, collectionType, elementType, index, AddNewValuePropertyDescriptor.NewRowCaption)
            {}
        }
    }
}
