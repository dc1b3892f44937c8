// Stands in for the DevExpress library: a component that sets the application-wide look and feel.
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    /// <summary>A component through which a form sets <see cref="UserLookAndFeel.Default"/>.</summary>
    public class DefaultLookAndFeel : Component
    {
        /// <summary>Creates the component in a container.</summary>
        public DefaultLookAndFeel(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>The application-wide look and feel.</summary>
        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;
    }

    /// <summary>An object painted in a look and feel.</summary>
    public interface ISupportLookAndFeel
    {
        /// <summary>The look and feel.</summary>
        UserLookAndFeel LookAndFeel { get; }
    }
}
