// Stand-in for Xam.Plugin.Media's abstractions (the package is not served): the members the app
// calls on the camera, its options and the photo it returns.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class StoreCameraMediaOptions
    {
        public int CompressionQuality { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        readonly string path;

        public MediaFile(string path, string albumPath)
        {
            this.path = path;
            AlbumPath = albumPath;
        }

        /// <summary>The copy in the phone's pictures folder; null unless the options asked to save to the album.</summary>
        public string AlbumPath { get; }

        public Stream GetStream()
        {
            return File.OpenRead(path);
        }

        public void Dispose()
        {
        }
    }
}
