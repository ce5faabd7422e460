/*
 * Builds an HTML page from App.Variable5 and an image tag for the signature file, shows it in a
 * WebView, and then renders that WebView to a PDF. CrearPdf records the PDF path in
 * App.RutaArchivo, deletes the signature file, and stores the PDF in the Documento row. The share
 * button reads App.RutaArchivo to email the PDF to the client and the company addresses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.Internals;



namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImpPdf : ContentPage
    {
        public ImpPdf()
        {
            InitializeComponent();

            // Both database calls run before App.Variable5 is read into the HTML below.
            App.Database.RecConfig();

            App.Database.Impresion();

            var htmlSource = new HtmlWebViewSource();
            htmlSource.Html = @"<p>" + App.Variable5 + "</p>" +
                              "<img src='/data/user/0/com.companyname.almebex/files/.config/firma.jpg" +
                              "'width='400' height='300' />" +
                              "\r\n </body></html>";

            // The platform IBaseUrl service supplies the base against which the page resolves
            // relative resources.
            htmlSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();

            webView.Source = htmlSource; 


            shareButton.Clicked += ShareButton_Clicked;

            // CrearPdf is async void, so the constructor returns without waiting for the PDF.
            CrearPdf();
        }

        private void BtnSendMail_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exceptions end in these handlers, which tell the user, so the caller's await always
        /// completes normally.
        /// </summary>
        public async Task SendEmail(string subject, string body, List<string> recipients, List<string> archiadj)
        {
            try
            {
                // The path is the one CrearPdf stored; it is null when no PDF was made.
                string attachmentPath = App.RutaArchivo;

                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                    Attachments =
                   {
                    new EmailAttachment(attachmentPath)
                   }

                };

                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
                Forms9Patch.Toast.Create("Email no disponible", fbsEx.Message);
            }
            catch (Exception ex)
            {
                // Some other exception occurred
                Forms9Patch.Toast.Create("Error al enviar email", ex.Message);
            }
        }

        /// <summary>
        /// Renders the WebView to a PDF named after the document number, then stores it
        /// base64-encoded in the Documento row with Envio 'W' and Cierre -1. With no PDF made,
        /// nothing is stored.
        /// </summary>
        private async void CrearPdf()
        {
            // Cleared first so that a path left by an earlier document is never stored or mailed
            // when this render fails.
            App.RutaArchivo = null;
            #region Create PDF using Toolbox
            if (Forms9Patch.ToPdfService.IsAvailable)
            {

               // The PDF file is named after the document number.
               var result = await Forms9Patch.ToPdfService.ToPdfAsync(webView, Convert.ToString(App.GlDoc));
                if (result != null)
                {
                    if (result.IsError)
                    {
                        using (var toast = Forms9Patch.Toast.Create("Error al crear PDF", result.Result))
                        { }
                    }
                    else
                    {
                        // On success Result holds the path of the created file; on error it holds
                        // the message shown above.
                        App.RutaArchivo = result.Result;
                    }
                }
            }
            else
            {
                using (var toast = Forms9Patch.Toast.Create(null, "PDF Exportacion no disponible en este dispositivo"))
                { }
            }
            #endregion

            // The signature file is deleted after rendering, whether or not a PDF came out.
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "firma.jpg");

            if (File.Exists(filePath))
                File.Delete(filePath);


            if (App.RutaArchivo == null)
                return;
            // Base64 turns every 3 bytes into 4 characters, so a 30,000-byte PDF becomes a
            // 40,000-character string.
            var pdf64 = Convert.ToBase64String(File.ReadAllBytes(App.RutaArchivo));

            App.Database.sql("update Documento SET DocFirmado = '" + pdf64 + "',Envio='W', Cierre = -1 where id=" + App.GlDoc.ToString());
           
        }

        private async void ShareButton_Clicked(object sender, EventArgs e)
        {
            // One message goes to both the client and the company addresses.
            var recipientsemail = new List<string> { App.EmailCliente, App.EmailEmpresa };
            var archiadj = new List<string> { App.RutaArchivo };
            await SendEmail("Albaran emitido por : " + App.Variable1, "Estimado/a Clinete/a. " + App.GlCliente + " Adjunto enviamos albaran " + App.GlDoc.ToString() + " del " + App.FechaAlb.ToString(), recipientsemail, archiadj);
        }
    }
}
