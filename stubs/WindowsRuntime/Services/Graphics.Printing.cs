// Stand-in for the Windows Runtime, written for this project: the system's side of printing. There is no
// printer and no print dialog: ShowPrintUIAsync plays the system's part at once, in order -
// PrintTaskRequested, the task's source request, the document's Paginate / GetPreviewPage(1) / AddPages,
// and Completed (Submitted) when the document calls AddPagesComplete.
namespace Windows.Graphics.Printing
{
    using Windows.Foundation;

    /// <summary>What a print task prints; PrintDocument.DocumentSource gives one.</summary>
    public interface IPrintDocumentSource
    {
    }

    public enum PrintTaskCompletion
    {
        Failed,
        Submitted
    }

    public delegate void PrintTaskSourceRequestedHandler(PrintTaskSourceRequestedArgs args);

    public sealed class PrintManager
    {
        // There is one view here, so one manager.
        private static readonly PrintManager _current = new PrintManager();

        private PrintManager()
        {
        }

        public event TypedEventHandler<PrintManager, PrintTaskRequestedEventArgs> PrintTaskRequested;

        public static PrintManager GetForCurrentView()
        {
            return _current;
        }

        /// <summary>
        /// Raises PrintTaskRequested on the current view's manager; when a handler created a task, asks it
        /// for its source (after CreatePrintTask has returned, as the system does) and prints it.
        /// Answers whether a task was created.
        /// </summary>
        public static IAsyncOperation<bool> ShowPrintUIAsync()
        {
            return CompletedOperation<bool>.Run(() =>
            {
                PrintTaskRequest request = new PrintTaskRequest();
                TypedEventHandler<PrintManager, PrintTaskRequestedEventArgs> handler = _current.PrintTaskRequested;
                if (handler != null)
                    handler(_current, new PrintTaskRequestedEventArgs(request));

                if (request.Task == null)
                    return false;

                request.Task.RequestSource();
                return true;
            });
        }
    }

    public sealed class PrintTaskRequestedEventArgs
    {
        internal PrintTaskRequestedEventArgs(PrintTaskRequest request)
        {
            Request = request;
        }

        public PrintTaskRequest Request { get; }
    }

    public sealed class PrintTaskRequest
    {
        internal PrintTaskRequest()
        {
        }

        internal PrintTask Task { get; private set; }

        public PrintTask CreatePrintTask(string title, PrintTaskSourceRequestedHandler handler)
        {
            Task = new PrintTask(handler);
            return Task;
        }
    }

    public sealed class PrintTask
    {
        private readonly PrintTaskSourceRequestedHandler _sourceRequested;

        internal PrintTask(PrintTaskSourceRequestedHandler sourceRequested)
        {
            _sourceRequested = sourceRequested;
        }

        public event TypedEventHandler<PrintTask, PrintTaskCompletedEventArgs> Completed;

        internal void RequestSource()
        {
            _sourceRequested(new PrintTaskSourceRequestedArgs(this));
        }

        internal void Complete(PrintTaskCompletion completion)
        {
            TypedEventHandler<PrintTask, PrintTaskCompletedEventArgs> handler = Completed;
            if (handler != null)
                handler(this, new PrintTaskCompletedEventArgs(completion));
        }
    }

    public sealed class PrintTaskSourceRequestedArgs
    {
        private readonly PrintTask _task;

        internal PrintTaskSourceRequestedArgs(PrintTask task)
        {
            _task = task;
        }

        /// <summary>
        /// Keeps the request open until the deferral completes. The dispatcher runs at once here, so
        /// the source is always set before the request returns and there is nothing to wait for.
        /// </summary>
        public PrintTaskSourceRequestedDeferral GetDeferral()
        {
            return new PrintTaskSourceRequestedDeferral();
        }

        /// <summary>Takes the document's source, which then prints itself into this task.</summary>
        public void SetSource(IPrintDocumentSource source)
        {
            ((Windows.UI.Xaml.Printing.PrintDocumentSource)source).Document.Print(_task);
        }
    }

    public sealed class PrintTaskSourceRequestedDeferral
    {
        internal PrintTaskSourceRequestedDeferral()
        {
        }

        /// <summary>Nothing waits on it here (see GetDeferral).</summary>
        public void Complete()
        {
        }
    }

    public sealed class PrintTaskCompletedEventArgs
    {
        internal PrintTaskCompletedEventArgs(PrintTaskCompletion completion)
        {
            Completion = completion;
        }

        public PrintTaskCompletion Completion { get; }
    }
}
