using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.UI.Domain
{
  /// <summary>
  /// Provides a converter for the <see cref="PropertyCollectionBase{TEnum, TValue}"/> objects.
  /// </summary>
  /// <typeparam name="TEnum">Type of items for the collection.</typeparam>
  /// <typeparam name="TValue">Type of values.</typeparam>
  public sealed class PropertyCollectionConverter<TEnum, TValue> : ExpandableObjectConverter where TEnum : struct
  {
    /// <summary>
    /// Retrieves the collection of dynamically created properties.
    /// </summary>
    /// <param name="context">See MSDN for details.</param>
    /// <param name="value">See MSDN for details.</param>
    /// <param name="attributes">See MSDN for details.</param>
    /// <returns>See MSDN for details.</returns>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      // Builds one descriptor for each enum value, so the property grid shows one editable row per
      // member of TEnum.
      List<PropertyCollectionItemDescriptor<TEnum, TValue>> descriptorList
        = new List<PropertyCollectionItemDescriptor<TEnum, TValue>>();
      // Descriptor order follows the order EnumUtil.GetValues returns, and an empty enum gives an
      // empty collection.
      foreach (TEnum itemValue in EnumUtil.GetValues<TEnum>())
      {
        descriptorList.Add(new PropertyCollectionItemDescriptor<TEnum, TValue>(itemValue));
      }

      // The context and attributes arguments are ignored; the same full set of descriptors is
      // returned for every call.
      PropertyDescriptor[] descriptors = descriptorList.ToArray();
      return (new PropertyDescriptorCollection(descriptors));
    }
  }

  /// <summary>
  /// Maps items of the <see cref="PropertyCollectionBase{TEnum, TValue}"/> objects.
  /// </summary>
  /// <typeparam name="TEnum">Type of items for the collection.</typeparam>
  /// <typeparam name="TValue">Type of values.</typeparam>
  public sealed class PropertyCollectionItemDescriptor<TEnum, TValue> : PropertyDescriptor where TEnum : struct
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the PropertyCollectionItemDescriptor class.
    /// </summary>
    public PropertyCollectionItemDescriptor(TEnum itemIndex)
      : base(itemIndex.ToString(), null)
    {
      // The enum value is both the key passed to GetValue/SetValue and, through its ToString text,
      // the row name shown in the grid.
      _itemIndex = itemIndex;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    public override Type PropertyType
    {
      get { return (typeof(TValue)); }
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    public override bool IsReadOnly
    {
      [DebuggerStepThrough]
      get { return (false); }
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    public override Type ComponentType
    {
      [DebuggerStepThrough]
      get { return (typeof(PropertyCollectionBase<TEnum, TValue>)); }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="component">See MSDN for details.</param>
    /// <param name="value">See MSDN for details.</param>
    public override void SetValue(object component, object value)
    {
      ((PropertyCollectionBase<TEnum, TValue>)component).SetValue(_itemIndex, (TValue)value);
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="component">See MSDN for details.</param>
    /// <returns>See MSDN for details.</returns>
    public override object GetValue(object component)
    {
      // The component must be a PropertyCollectionBase with matching type arguments; any other
      // object makes the cast throw.
      return (((PropertyCollectionBase<TEnum, TValue>)component).GetValue(_itemIndex));
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="component">See MSDN for details.</param>
    /// <returns>Always returns false</returns>
    public override bool CanResetValue(object component)
    {
      // Reset is never offered from the grid, so ResetValue below is left empty.
      return (false);
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="component">See MSDN for details.</param>
    public override void ResetValue(object component)
    {
    }

    /// <summary>
    /// See MSDN for details.
    /// </summary>
    /// <param name="component">See MSDN for details.</param>
    /// <returns>See MSDN for details.</returns>
    public override bool ShouldSerializeValue(object component)
    {
      // Returning false means no item is ever shown in bold as changed or written out by designer
      // serialization.
      return (false);
    }

    #endregion

    #region Private fields

    private readonly TEnum _itemIndex;

    #endregion
  }
}
