// Stand-in for Xam.Plugin.Media (the package is not served): the phone's camera. A "photo" is the
// picture file named by the setting PHONE_CAMERA; with none set the capture is cancelled (null).
// The photo is kept in the app's own folder, and in the phone's pictures folder (the album) only
// when the options say SaveToAlbum.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Camara();

        class Camara : IMedia
        {
            public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                // The camera's screen comes up after the caller's code has run, as on the phone.
                await Task.Yield();
                var origen = Environment.GetEnvironmentVariable("PHONE_CAMERA");
                if (string.IsNullOrEmpty(origen))
                    return null;
                var carpeta = Environment.GetFolderPath(options.SaveToAlbum ? Environment.SpecialFolder.MyPictures : Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                var destino = Path.Combine(carpeta, options.Name);
                File.Copy(origen, destino, true);
                return new MediaFile(destino, options.SaveToAlbum ? destino : null);
            }
        }
    }
}
