using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// Look of the tab headers of a tabbed window.
    /// </summary>
    public sealed class TabControlProperties
    {
        private readonly TabControl _tabControl;
        private AppearanceStyle _appearance = AppearanceStyle.Default;

        internal TabControlProperties(TabControl tabControl)
        {
            _tabControl = tabControl;
        }

        /// <summary>
        /// Style of the tab headers: flat styles give flat buttons, the others normal tabs.
        /// </summary>
        public AppearanceStyle Appearance
        {
            get { return _appearance; }
            set
            {
                _appearance = value;
                _tabControl.Appearance = value == AppearanceStyle.Flat ? TabAppearance.FlatButtons : TabAppearance.Normal;
            }
        }
    }
}
