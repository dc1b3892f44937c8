// Stands in for the grid skin assembly the client registers with the DevExpress skin manager
// (its registration class); it declares the one skin the code asks for.
using DevExpress.Skins;

namespace DevExpress.UserSkins
{
    /// <summary>The QUAREVIABlack grid skin.</summary>
    public class QUAREVIAFrameworkUIGridSkinsDX : SkinContainer
    {
        /// <summary>Creates the skin's registration.</summary>
        public QUAREVIAFrameworkUIGridSkinsDX()
            : base("QUAREVIABlack")
        {
        }
    }
}
