// Stands in for the DevExpress library: a component a printing link can print.
namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// A component that can be printed through a <see cref="PrintableComponentLink"/>. A control
    /// that implements it is printed as it shows on the screen.
    /// </summary>
    public interface IPrintable
    {
    }
}
