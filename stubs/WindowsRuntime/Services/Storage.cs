// Stand-in for the Windows Runtime, written for this project: files and folders, mapped onto the real
// file system, and the save picker, which asks no one and picks a file in the system's temporary folder.
namespace Windows.Storage
{
    using global::System.IO;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    public enum FileAccessMode
    {
        Read,
        ReadWrite
    }

    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
        OpenIfExists
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string Name
        {
            get { return global::System.IO.Path.GetFileName(Path); }
        }

        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            return CompletedOperation<StorageFile>.Run(() =>
            {
                if (!File.Exists(path))
                    throw new FileNotFoundException("The file was not found.", path);
                return new StorageFile(global::System.IO.Path.GetFullPath(path));
            });
        }

        /// <summary>Opens the real file (ReadWrite creates it when missing).</summary>
        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return CompletedOperation<IRandomAccessStream>.Run(() =>
            {
                Stream stream = accessMode == FileAccessMode.Read
                    ? new FileStream(Path, FileMode.Open, FileAccess.Read)
                    : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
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
                if (File.Exists(path))
                {
                    if (options == CreationCollisionOption.FailIfExists)
                        throw new IOException("The file already exists: " + path);
                    if (options == CreationCollisionOption.OpenIfExists)
                        return new StorageFile(path);
                    if (options == CreationCollisionOption.GenerateUniqueName)
                    {
                        string stem = global::System.IO.Path.GetFileNameWithoutExtension(desiredName);
                        string extension = global::System.IO.Path.GetExtension(desiredName);
                        for (int i = 2; File.Exists(path); i++)
                            path = global::System.IO.Path.Combine(Path, stem + " (" + i + ")" + extension);
                    }
                }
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

        public string DefaultFileExtension { get; set; } = "";

        /// <summary>
        /// No one to ask: picks (and creates empty) SuggestedFileName + the first extension offered
        /// (else DefaultFileExtension) in the system's temporary folder.
        /// </summary>
        public IAsyncOperation<StorageFile> PickSaveFileAsync()
        {
            return CompletedOperation<StorageFile>.Run(() =>
            {
                string extension = FileTypeChoices.Values.SelectMany(e => e).FirstOrDefault() ?? DefaultFileExtension;
                string path = Path.Combine(Path.GetTempPath(), SuggestedFileName + extension);
                File.Create(path).Dispose();
                return new StorageFile(path);
            });
        }
    }
}
