// Stands in for Windows: the app's local folder, its installed folder and the file calls that
// src/ makes. Everything is real file work on disk; the app's backslash paths are accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { OpenIfExists = 3 }

    public sealed class ApplicationData
    {
        /// <summary>TORSATRA_LOCAL_FOLDER points the local folder elsewhere, e.g. at an empty one.</summary>
        public const string sFolderVariable = "TORSATRA_LOCAL_FOLDER";

        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder { get; }

        private ApplicationData()
        {
            string sPath = Environment.GetEnvironmentVariable(sFolderVariable);
            if (string.IsNullOrEmpty(sPath))
                sPath = global::System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TorsaTra", "LocalState");
            Directory.CreateDirectory(sPath);
            LocalFolder = new StorageFolder(global::System.IO.Path.GetFullPath(sPath).TrimEnd('/'));
        }
    }

    public sealed class StorageFolder
    {
        public string Path { get; }
        public string Name => global::System.IO.Path.GetFileName(Path);

        internal StorageFolder(string sPath)
        {
            Path = sPath;
        }

        internal static string ToLocalPath(string sPath)
        {
            return sPath.Replace('\\', '/');
        }

        private string Combine(string sName)
        {
            return Path + "/" + ToLocalPath(sName).TrimStart('/');
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string sPath = Combine(desiredName);
            return Task.Run(() =>
            {
                if (!Directory.Exists(global::System.IO.Path.GetDirectoryName(sPath))) throw new FileNotFoundException("The system cannot find the path specified.", sPath);
                // The option is ignored: an existing file is opened and kept as it is, which is
                // what OpenIfExists does in Windows, and a missing one is created empty.
                using (new FileStream(sPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete)) { }
                return new StorageFile(sPath);
            });
        }

        public Task<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            string sPath = Combine(desiredName);
            return Task.Run(() =>
            {
                // The option is ignored here too; an existing folder is returned as it is, as with
                // OpenIfExists.
                Directory.CreateDirectory(sPath);
                return new StorageFolder(sPath);
            });
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string sPath = Combine(name);
            return Task.Run(() =>
            {
                if (!File.Exists(sPath)) throw new FileNotFoundException("The system cannot find the file specified.", sPath);
                return new StorageFile(sPath);
            });
        }

        public Task<StorageFolder> GetFolderAsync(string name)
        {
            string sPath = Combine(name);
            return Task.Run(() =>
            {
                if (!Directory.Exists(sPath)) throw new FileNotFoundException("The system cannot find the file specified.", sPath);
                return new StorageFolder(sPath);
            });
        }

        public Task<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            return Task.Run(() =>
            {
                var aFiles = new List<StorageFile>();
                foreach (string sPath in Directory.GetFiles(Path)) aFiles.Add(new StorageFile(sPath));
                return (IReadOnlyList<StorageFile>)aFiles;
            });
        }

        public Task<IReadOnlyList<StorageFolder>> GetFoldersAsync()
        {
            return Task.Run(() =>
            {
                var aFolders = new List<StorageFolder>();
                foreach (string sPath in Directory.GetDirectories(Path)) aFolders.Add(new StorageFolder(sPath));
                return (IReadOnlyList<StorageFolder>)aFolders;
            });
        }
    }

    public sealed class StorageFile
    {
        public string Path { get; }
        public string Name => global::System.IO.Path.GetFileName(Path);

        internal StorageFile(string sPath)
        {
            Path = sPath;
        }

        public static Task<StorageFile> GetFileFromPathAsync(string path)
        {
            string sPath = StorageFolder.ToLocalPath(path);
            return Task.Run(() =>
            {
                if (!File.Exists(sPath)) throw new FileNotFoundException("The system cannot find the file specified.", sPath);
                return new StorageFile(sPath);
            });
        }

        public Task DeleteAsync()
        {
            return Task.Run(() =>
            {
                if (!File.Exists(Path)) throw new FileNotFoundException("The system cannot find the file specified.", Path);
                File.Delete(Path);
            });
        }

        public Task<BasicProperties> GetBasicPropertiesAsync()
        {
            return Task.Run(() =>
            {
                var oInfo = new FileInfo(Path);
                if (!oInfo.Exists) throw new FileNotFoundException("The system cannot find the file specified.", Path);
                return new BasicProperties { Size = (ulong)oInfo.Length, DateModified = oInfo.LastWriteTime };
            });
        }

        public Task<IRandomAccessStream> OpenReadAsync()
        {
            return Task.Run(() => (IRandomAccessStream)new RandomAccessStream(new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)));
        }
    }

    public static class FileIO
    {
        public static Task WriteTextAsync(StorageFile file, string contents)
        {
            return Task.Run(() => File.WriteAllText(file.Path, contents));
        }

        public static Task<string> ReadTextAsync(StorageFile file)
        {
            return Task.Run(() => File.ReadAllText(file.Path));
        }

        public static Task AppendTextAsync(StorageFile file, string contents)
        {
            return Task.Run(() => File.AppendAllText(file.Path, contents));
        }
    }
}

namespace Windows.Storage.FileProperties
{
    public sealed class BasicProperties
    {
        public ulong Size { get; internal set; }
        public DateTimeOffset DateModified { get; internal set; }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream
    {
        ulong Size { get; }
    }

    internal sealed class RandomAccessStream : IRandomAccessStream
    {
        internal readonly Stream oStream;

        internal RandomAccessStream(Stream oStream)
        {
            this.oStream = oStream;
        }

        /// <summary>
        /// Size is the only member here; in Windows, IRandomAccessStream can also read, write, seek
        /// and clone.
        /// </summary>
        public ulong Size => (ulong)oStream.Length;
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IRandomAccessStream windowsRuntimeStream, int bufferSize)
        {
            // The bufferSize argument is ignored and the FileStream itself is handed back, so
            // disposing the returned stream closes the file the IRandomAccessStream reads. The
            // cast accepts only streams made by OpenReadAsync.
            return ((RandomAccessStream)windowsRuntimeStream).oStream;
        }

        public static Task<Stream> OpenStreamForWriteAsync(this StorageFile windowsRuntimeFile)
        {
            return Task.Run(() => (Stream)new FileStream(windowsRuntimeFile.Path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete));
        }
    }
}
