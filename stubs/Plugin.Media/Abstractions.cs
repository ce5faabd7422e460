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
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            AlbumPath = path;
        }

        public string AlbumPath { get; }

        public Stream GetStream()
        {
            return File.OpenRead(AlbumPath);
        }

        public void Dispose()
        {
        }
    }
}
