/*
 * Shows a signature pad captioned with the customer and a prompt built from the delivery note's
 * number, date and total. Cancel shows an alert and then pops the page whichever button is chosen.
 * OK writes the signature to firma.jpg in the app data folder, then replaces this page with
 * ImpPdf, which deletes that file once its PDF is made.
 */
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Firma : ContentPage
    {
        public IEnumerable<IEnumerable<System.Drawing.Point>> Fimagen { get; set; }

        public Firma()
        {
            InitializeComponent();
        }

          protected override async void OnAppearing()
        {
            ObjFirma.CaptionText = App.GlCliente;
            // '#' digit placeholders drop leading zeros while literal text stays, so a value of
            // 123 gives "Albaran 123 " and a total of 1234.5 gives " Total 1,234.50 €".
            ObjFirma.PromptText = App.GlDoc.ToString("Albaran ###### ") + App.FechaAlb.ToString() + App.TotalAlb.ToString(" Total ##,###,##0.00 €");
            base.OnAppearing();
        }

        async void btncancelar(object sender, EventArgs e)
        {
            await DisplayAlert("Albaran", "pendiente de firma", "Aceptar", "Cancelar");
            Navigation.PopAsync();
        }

       async void btnok(object sender, EventArgs e)
        {
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "firma.jpg");

            // File.OpenWrite does not truncate, so an older, longer file would otherwise keep
            // trailing bytes.
            if (File.Exists(filePath))
                File.Delete(filePath);

            // PNG data goes into a file named .jpg; strokes are black on a white background.
            var image = await ObjFirma.GetImageStreamAsync(SignatureImageFormat.Png, Color.Black, Color.White);

            using (var stream = File.OpenWrite(filePath))
                await image.CopyToAsync(stream);
            image.Dispose();

            // ImpPdf is pushed before Firma is removed, since a page already popped can push
            // nothing; going back from ImpPdf skips the signature page.
            await Navigation.PushAsync(new ImpPdf());
            Navigation.RemovePage(this);
        }
    }
}
