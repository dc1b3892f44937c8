using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    /// <summary>Marks property descriptor as descirptor of item in editable collection.</summary>
    public interface IEditableCollectionItemPropertyDescriptor
    {
        /// <summary>Property descriptor of the collection property that contains the item.</summary>
        PropertyDescriptor ParentPropertyDescriptor { get; }
    }

}
