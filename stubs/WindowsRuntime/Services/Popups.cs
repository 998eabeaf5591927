// Stand-in for the Windows Runtime, written for this project: message dialogs. Nothing is shown on a
// screen: the dialog is written to standard output and kept in MessageDialog.Shown for the host.
namespace Windows.UI.Popups
{
    using global::System.Collections.Generic;
    using Windows.Foundation;

    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; set; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label)
        {
            Label = label;
        }

        /// <summary>No command is ever chosen here, so the action is not kept.</summary>
        public UICommand(string label, UICommandInvokedHandler action)
        {
            Label = label;
        }

        public string Label { get; set; }
    }

    public sealed class MessageDialog
    {
        /// <summary>Stand-in only: every dialog whose ShowAsync was called, in order.</summary>
        public static List<MessageDialog> Shown { get; } = new List<MessageDialog>();

        public MessageDialog(string content)
        {
            Content = content;
            Commands = new List<IUICommand>();
        }

        public string Content { get; set; }

        public IList<IUICommand> Commands { get; }

        public uint DefaultCommandIndex { get; set; }

        /// <summary>Writes the dialog to standard output and completes without choosing a command (null).</summary>
        public IAsyncOperation<IUICommand> ShowAsync()
        {
            Shown.Add(this);
            global::System.Console.WriteLine("[MessageDialog] " + Content);
            foreach (IUICommand command in Commands)
                global::System.Console.WriteLine("[MessageDialog]   [" + command.Label + "]");
            return CompletedOperation<IUICommand>.Run(() => null);
        }
    }
}
