// Stands in for the DevExpress library: the views of the rich text control.
namespace DevExpress.XtraRichEdit
{
    /// <summary>The views of a rich text control.</summary>
    public class RichEditViews
    {
        internal RichEditViews(RichEditControl owner)
        {
            SimpleView = new SimpleView(owner);
        }

        /// <summary>The simple view: the document without pages.</summary>
        public SimpleView SimpleView { get; }
    }
}
