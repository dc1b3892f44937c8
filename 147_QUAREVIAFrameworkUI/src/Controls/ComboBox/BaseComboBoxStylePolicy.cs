using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// Decides the colours of a drop-down list for each <see cref="AppearanceStyle"/>.
    /// </summary>
    public abstract class BaseComboBoxStylePolicy
    {
        /// <summary>
        /// Creates the policy of <paramref name="owner"/>.
        /// </summary>
        protected BaseComboBoxStylePolicy(DropDownList owner)
        {
            Owner = owner.EnsureArgumentNotNull("owner");
        }

        /// <summary>Gets the drop-down list the policy colours.</summary>
        protected DropDownList Owner { get; private set; }

        /// <summary>
        /// Sets the owner's colours for <paramref name="style"/>.
        /// </summary>
        public abstract void ApplyAppearance(AppearanceStyle style);
    }
}
