/*
 * Photo capture page that opens the camera as soon as it is constructed and shows the picture
 * taken. It stores the picture in the FotoArticulos table as Base64 text, along with the article
 * code App.GlArt and the album path. After the insert, or after any exception along the way, the
 * page pops itself off the navigation stack.
 */
namespace AlmeBex.Views
{
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using System;
    using System.IO;
    
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

   [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TomarFoto : ContentPage
    {
        public TomarFoto()
        {
          
            InitializeComponent();
            // This call is not awaited, so the constructor returns and the page is shown while the
            // camera is still open.
            HacerFoto();

           
        }

        static string Escapar(object valor)
        {
            // Single quotes are doubled so the value can sit inside a quoted SQL literal; for
            // example, d'oro becomes d''oro.
            return Convert.ToString(valor).Replace("'", "''");
        }

        async void HacerFoto()
        {

            try
            {
                // The file name joins the article code, the agent and the current time in the
                // culture's full date/time pattern "F".
                var options = new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                {
                    CompressionQuality = 92,
                    SaveToAlbum = true,
                    Name = "Art_" + App.GlArt + "Ag_" + App.GlAgente + "_"+  DateTime.Now.ToString("F") + ".jpg",
                };


                var foto =   await CrossMedia.Current.TakePhotoAsync(options);


                // The album path is kept in App.RutaArchivo, and it is the file read back below.
                App.RutaArchivo = foto.AlbumPath;
                // The lambda disposes foto right after opening its stream, and the bytes for the
                // insert are read from the album path, not from foto.
                MiImagen.Source = ImageSource.FromStream(() => {
                    var streams = foto.GetStream();
                    foto.Dispose();
                    return streams;
                });




                var bytesql = Convert.ToBase64String(File.ReadAllBytes(App.RutaArchivo));      

                // Base64 text never contains a single quote, so only the code and the path go
                // through Escapar.
                App.Database.sql("insert into FotoArticulos (imagensql,codigo,imgruta) values ('" + bytesql + "','" + Escapar(App.GlArt) + "','"+ Escapar(App.RutaArchivo) + "');");


                Navigation.PopAsync();

            }
            catch (Exception)
            {
                // Any exception above ends the same way as success: the page closes and nothing is
                // reported.
                Navigation.PopAsync();
            }

           
        }



        async void guardarfoto(object sender, System.EventArgs e)
        {
           
              
                
          
        }



    }
}
