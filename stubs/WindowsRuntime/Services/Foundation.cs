// Stand-in for the Windows Runtime, written for this project: the asynchronous results and the typed event
// handler that the library awaits and subscribes. Everything here completes at once; nothing waits.
namespace Windows.Foundation
{
    using global::System.Runtime.CompilerServices;
    using global::System.Threading.Tasks;

    /// <summary>An action that has no result; awaitable.</summary>
    public interface IAsyncAction
    {
        TaskAwaiter GetAwaiter();
    }

    /// <summary>An operation with a result; awaitable.</summary>
    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>Wraps a task that has already finished (or failed).</summary>
    internal sealed class CompletedAction : IAsyncAction
    {
        private readonly Task _task;

        private CompletedAction(Task task)
        {
            _task = task;
        }

        public TaskAwaiter GetAwaiter()
        {
            return _task.GetAwaiter();
        }

        /// <summary>Runs the work at once; an exception it throws surfaces to the awaiter.</summary>
        internal static IAsyncAction Run(global::System.Action work)
        {
            try
            {
                work();
                return new CompletedAction(Task.CompletedTask);
            }
            catch (global::System.Exception ex)
            {
                return new CompletedAction(Task.FromException(ex));
            }
        }
    }

    /// <summary>Wraps a task that has already finished (or failed) with a result.</summary>
    internal sealed class CompletedOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly Task<TResult> _task;

        private CompletedOperation(Task<TResult> task)
        {
            _task = task;
        }

        public TaskAwaiter<TResult> GetAwaiter()
        {
            return _task.GetAwaiter();
        }

        /// <summary>Runs the work at once; an exception it throws surfaces to the awaiter.</summary>
        internal static IAsyncOperation<TResult> Run(global::System.Func<TResult> work)
        {
            try
            {
                return new CompletedOperation<TResult>(Task.FromResult(work()));
            }
            catch (global::System.Exception ex)
            {
                return new CompletedOperation<TResult>(Task.FromException<TResult>(ex));
            }
        }
    }
}
