/*
 * Declares the modes a text entry form runs in: checking or setting a password, or entering
 * enablement.
 */
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Forms;
using QUAREVIA.Framework.UI.Controls.TextBox;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	public enum TextEntryFormMode { CheckPassword, SetPassword, EnterEnablement }
}
