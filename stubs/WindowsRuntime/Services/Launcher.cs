// Stand-in for the Windows Runtime, written for this project: there is no browser here, so an address is
// written to standard output, kept in Launcher.LaunchedUris, and the launch answers false.
namespace Windows.System
{
    using global::System.Collections.Generic;
    using Windows.Foundation;

    public static class Launcher
    {
        /// <summary>Stand-in only: every address given to LaunchUriAsync, in order.</summary>
        public static List<global::System.Uri> LaunchedUris { get; } = new List<global::System.Uri>();

        public static IAsyncOperation<bool> LaunchUriAsync(global::System.Uri uri)
        {
            LaunchedUris.Add(uri);
            global::System.Console.WriteLine("[Launcher] " + uri);
            return CompletedOperation<bool>.Run(() => false);
        }
    }
}
