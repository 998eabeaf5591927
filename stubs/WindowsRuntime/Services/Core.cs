// Stand-in for the Windows Runtime, written for this project: the UI thread's dispatcher. There is one
// thread here, so RunAsync runs the handler at once.
namespace Windows.UI.Core
{
    using Windows.Foundation;

    public enum CoreDispatcherPriority
    {
        Normal = 0
    }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        /// <summary>Stand-in only: the XAML objects create their dispatcher with this.</summary>
        public CoreDispatcher()
        {
        }

        /// <summary>Runs the handler at once; an exception in it surfaces to the awaiter.</summary>
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            return CompletedAction.Run(() => agileCallback());
        }
    }
}
