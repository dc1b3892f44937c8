// Stands in for the DevExpress library: the owner of the menus of a control.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
    /// <summary>Owns the menus of a control.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        /// <summary>Creates a manager in a container.</summary>
        public BarManager(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>The control the menus belong to.</summary>
        public System.Windows.Forms.Control Form { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
