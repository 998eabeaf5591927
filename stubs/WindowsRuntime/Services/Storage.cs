// Stand-in for the Windows Runtime, written for this project: files and folders, mapped onto the real
// file system, and the save picker, which asks no one and picks a file in the system's temporary folder.
namespace Windows.Storage
{
    using global::System.IO;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    public enum FileAccessMode
    {
        ReadWrite
    }

    public enum CreationCollisionOption
    {
        ReplaceExisting
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>Opens the real file (creates it when missing).</summary>
        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return CompletedOperation<IRandomAccessStream>.Run(() =>
            {
                Stream stream = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                return new StreamRandomAccessStream(stream);
            });
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static IAsyncOperation<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return CompletedOperation<StorageFolder>.Run(() =>
            {
                if (!Directory.Exists(path))
                    throw new DirectoryNotFoundException("The folder was not found: " + path);
                return new StorageFolder(global::System.IO.Path.GetFullPath(path));
            });
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return CompletedOperation<StorageFile>.Run(() =>
            {
                string path = global::System.IO.Path.Combine(Path, desiredName);
                File.Create(path).Dispose();
                return new StorageFile(path);
            });
        }
    }
}

namespace Windows.Storage.Pickers
{
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Linq;
    using Windows.Foundation;

    public sealed class FileSavePicker
    {
        public string SuggestedFileName { get; set; } = "";

        public IDictionary<string, IList<string>> FileTypeChoices { get; } = new Dictionary<string, IList<string>>();

        /// <summary>
        /// No one to ask: picks (and creates empty) SuggestedFileName + the first extension offered
        /// in the system's temporary folder.
        /// </summary>
        public IAsyncOperation<StorageFile> PickSaveFileAsync()
        {
            return CompletedOperation<StorageFile>.Run(() =>
            {
                string extension = FileTypeChoices.Values.SelectMany(e => e).FirstOrDefault() ?? "";
                string path = Path.Combine(Path.GetTempPath(), SuggestedFileName + extension);
                File.Create(path).Dispose();
                return new StorageFile(path);
            });
        }
    }
}
