/*
 * Wraps one string as an editable collection item for the designer editor named in its attribute.
 * The item counts as valid only while its Value is non-empty. Its IsNew flag is settable, so the
 * collection converter can tell a freshly added, still-empty row from a complete one.
 */
using System;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.ComponentModel
{
    [Serializable, Editor("QUAREVIA.CustomerExperience.Center.Design.StandardEditableCollectionItemEditor, QUAREVIA.CustomerExperience.Center", "QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls")]
    public class StringEditableCollectionItem : IEditableCollectionItemValidator
    {
        public StringEditableCollectionItem()
        {}

        public StringEditableCollectionItem(string value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("Value[{0}]", Value);
        }

        public string Value { get; set; }

        #region IEditableCollectionItemValidator Members

        bool IEditableCollectionItemValidator.IsValid
        {
            // A null Value and an empty string both make the item invalid.
            get { return !string.IsNullOrEmpty(Value); }
        }

        bool IEditableCollectionItemValidator.IsNew { get; set; }

        #endregion
    }
}
