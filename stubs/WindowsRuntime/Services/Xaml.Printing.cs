// Stand-in for the Windows Runtime, written for this project: the XAML side of printing. The print task
// (Windows.Graphics.Printing) drives the document through its source; the pages it is given are kept in
// PrintDocument.PrintedPages for the host. No preview is drawn.
namespace Windows.UI.Xaml.Printing
{
    using global::System.Collections.Generic;
    using Windows.Graphics.Printing;

    public enum PreviewPageCountType
    {
        Intermediate
    }

    public delegate void PaginateEventHandler(object sender, PaginateEventArgs e);

    public delegate void GetPreviewPageEventHandler(object sender, GetPreviewPageEventArgs e);

    public delegate void AddPagesEventHandler(object sender, AddPagesEventArgs e);

    public sealed class PaginateEventArgs
    {
        internal PaginateEventArgs()
        {
        }
    }

    public sealed class GetPreviewPageEventArgs
    {
        internal GetPreviewPageEventArgs(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        /// <summary>1-based.</summary>
        public int PageNumber { get; }
    }

    public sealed class AddPagesEventArgs
    {
        internal AddPagesEventArgs()
        {
        }
    }

    public class PrintDocument : DependencyObject
    {
        /// <summary>Stand-in only: every page given to AddPage, in order.</summary>
        public static List<UIElement> PrintedPages { get; } = new List<UIElement>();

        private PrintTask _task;

        public PrintDocument()
        {
            DocumentSource = new PrintDocumentSource(this);
        }

        public IPrintDocumentSource DocumentSource { get; }

        public event PaginateEventHandler Paginate;

        public event GetPreviewPageEventHandler GetPreviewPage;

        public event AddPagesEventHandler AddPages;

        /// <summary>No preview window here: the count is not used.</summary>
        public void SetPreviewPageCount(int count, PreviewPageCountType type)
        {
        }

        /// <summary>No preview window here: the page is not shown.</summary>
        public void SetPreviewPage(int pageNumber, UIElement pageVisual)
        {
        }

        public void AddPage(UIElement pageVisual)
        {
            PrintedPages.Add(pageVisual);
        }

        /// <summary>Completes the print task as submitted.</summary>
        public void AddPagesComplete()
        {
            PrintTask task = _task;
            _task = null;
            if (task != null)
                task.Complete(PrintTaskCompletion.Submitted);
        }

        /// <summary>The system's part: paginate, preview page 1, add the pages.</summary>
        internal void Print(PrintTask task)
        {
            _task = task;
            if (Paginate != null)
                Paginate(this, new PaginateEventArgs());
            if (GetPreviewPage != null)
                GetPreviewPage(this, new GetPreviewPageEventArgs(1));
            if (AddPages != null)
                AddPages(this, new AddPagesEventArgs());
        }
    }

    /// <summary>The source a PrintDocument hands to the print task.</summary>
    internal sealed class PrintDocumentSource : IPrintDocumentSource
    {
        internal PrintDocumentSource(PrintDocument document)
        {
            Document = document;
        }

        internal PrintDocument Document { get; }
    }
}
