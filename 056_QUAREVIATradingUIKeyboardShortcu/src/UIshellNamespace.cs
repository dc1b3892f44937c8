// ShortcutEditCell imports this namespace of the framework's UI, which holds no type that this
// part uses; a namespace of another assembly is seen only through its types, so it is declared
// here, empty, for this part's compilation.
namespace QUAREVIA.Framework.UI.Controls.UIshell
{
}
