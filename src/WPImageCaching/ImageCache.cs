/*
 * Keeps downloaded pictures as files in isolated storage, each named by the SHA-1 of its key, in
 * one of two folders: the ordinary one, which CleanAll empties, and a persistent one it leaves
 * alone. GetImage looks in both folders first and on a hit fills the BitmapImage before returning;
 * otherwise it returns an empty BitmapImage at once and fills it later from the file the download
 * was written to. IsInCache checks the same two paths.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPImageCaching
{
    /// <summary>
    /// Downloads pictures once into isolated storage and serves them from there afterwards.
    /// Persistent pictures (the shows' backgrounds) are kept when the cache is cleaned.
    /// </summary>
    public static class ImageCache
    {
        private const string Folder = "imagecache";
        private const string PersistentFolder = "imagecache_persistent";

        public static bool IsInCache(string key)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(FilePath(Folder, key)) || store.FileExists(FilePath(PersistentFolder, key));
            }
        }

        /// <summary>The picture of key: from the cache, or downloaded from url; loaded(true) once it is there, loaded(false) when the download fails.</summary>
        public static ImageSource GetImage(string key, string url, Action<bool> loaded = null, bool persistent = false)
        {
            var image = new BitmapImage();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The ordinary folder is tried first, so a key stored in both folders is read from
                // the ordinary copy.
                foreach (var path in new[] { FilePath(Folder, key), FilePath(PersistentFolder, key) })
                {
                    if (store.FileExists(path))
                    {
                        using (var stream = store.OpenFile(path, FileMode.Open, FileAccess.Read))
                            image.SetSource(stream);
                        // On a hit loaded(true) runs synchronously, before GetImage has even
                        // returned the image.
                        if (loaded != null)
                            loaded(true);
                        return image;
                    }
                }
            }

            var client = new WebClient();
            client.OpenReadCompleted += (sender, e) =>
            {
                bool ok = e.Error == null;
                if (ok)
                {
                    string folder = persistent ? PersistentFolder : Folder;
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // CreateFile fails without its folder, so the first download into a folder
                        // creates it.
                        if (!store.DirectoryExists(folder))
                            store.CreateDirectory(folder);
                        using (var result = e.Result)
                        using (var file = store.CreateFile(FilePath(folder, key)))
                            result.CopyTo(file);
                    }
                    // The picture is read back from the saved file through the dispatcher; since
                    // this only queues the work, loaded(ok) below runs before the image is
                    // actually filled.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        using (var stream = store.OpenFile(FilePath(folder, key), FileMode.Open, FileAccess.Read))
                            image.SetSource(stream);
                    });
                }
                // On a failed download nothing is written, the returned image stays empty and
                // loaded gets false.
                if (loaded != null)
                    loaded(ok);
            };
            client.OpenReadAsync(new Uri(url, UriKind.Absolute));
            return image;
        }

        /// <summary>Deletes the cached pictures, but for the persistent ones.</summary>
        public static void CleanAll()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // No folder means nothing was ever downloaded there; only the files are deleted,
                // the folder itself stays.
                if (!store.DirectoryExists(Folder))
                    return;
                foreach (var file in store.GetFileNames(Folder + "/*"))
                    store.DeleteFile(Folder + "/" + file);
            }
        }

        private static string FilePath(string folder, string key)
        {
            using (var sha = SHA1.Create())
            {
                // The key's UTF-8 bytes are hashed and written as 40 hex digits (BitConverter
                // gives pairs such as "3F-A2", the dashes are removed), so any key, a URL
                // included, becomes a valid file name.
                return folder + "/" + BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", "");
            }
        }
    }
}
