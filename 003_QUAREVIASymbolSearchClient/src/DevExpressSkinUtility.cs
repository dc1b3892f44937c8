/*
 * Registers and loads the QUAREVIABlack skin in the static constructor, which runs before
 * BlackSkin is first read, so callers get a name the skin manager already knows.
 */
using System.Collections;
using DevExpress.UserSkins;
using DevExpress.Skins;

namespace QUAREVIA.SymbolSearch.Client
{
    internal static class DevExpressSkinUtility
    {
        const string CGQBLACK_SKIN_NAME = "QUAREVIABlack";

        static DevExpressSkinUtility()
        {
            // register QUAREVIABlack skin
            if (SkinManager.Default.GetValidSkinName(CGQBLACK_SKIN_NAME) != CGQBLACK_SKIN_NAME)
            {
                SkinManager.Default.RegisterAssembly(typeof(QUAREVIAFrameworkUIGridSkinsDX).Assembly);
                // Only the container with the matching name is loaded.
                foreach (SkinContainer skinContainer in (CollectionBase)SkinManager.Default.Skins)
                {
                    if (skinContainer.SkinName == CGQBLACK_SKIN_NAME)
                        skinContainer.Load();
                }
            }
        }
        
        public static string BlackSkin
        {
            get { return CGQBLACK_SKIN_NAME; }
        }
    }
}
