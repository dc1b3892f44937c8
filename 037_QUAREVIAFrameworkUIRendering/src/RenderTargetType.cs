/*
 * Kinds of output a renderer can target: a WinForms control or a printer.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public enum RenderTargetType
	{
		WINFORMS,
		PRINTER
	}
}
