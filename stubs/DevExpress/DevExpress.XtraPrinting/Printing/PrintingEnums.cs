// Stands in for the DevExpress library: the enumerations of printing.
namespace DevExpress.XtraPrinting
{
    /// <summary>Commands of a print preview.</summary>
    public enum PrintingSystemCommand { Print, ShowNextPage, ShowPrevPage, ZoomIn, ZoomOut, ClosePreview }

    /// <summary>Alignment of header and footer lines.</summary>
    public enum BrickAlignment { None, Near, Center, Far }
}
