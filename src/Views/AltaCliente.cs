/*
 * Collects a new client from the page's entry fields and saves it through App.Database, then
 * closes the page. Blank optional fields get defaults before parsing. A negative code is taken
 * from the stored codes so that new local clients count downward. A parse or save failure shows an
 * alert and keeps the page open.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltaCliente : ContentPage
    {
        public AltaCliente()
        {
            InitializeComponent();
        }
        async void Altacliente(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(razon_socialEntry.Text))
            {
                // Only a null trade name is replaced with the company name; an empty string stays
                // as it is.
                if (nombre_comercialEntry.Text == null) nombre_comercialEntry.Text = razon_socialEntry.Text;
                if (string.IsNullOrWhiteSpace(tipo_ivaEntry.Text)) tipo_ivaEntry.Text = "1";
                if (string.IsNullOrWhiteSpace(tarifaEntry.Text)) tarifaEntry.Text = "1";
                if (domicilioEntry.Text == null) domicilioEntry.Text = " ";
                if (string.IsNullOrWhiteSpace(codigo_postalEntry.Text)) codigo_postalEntry.Text = "0";
                if (localidadEntry.Text == null) localidadEntry.Text = " ";
                if (provinciaEntry.Text == null) provinciaEntry.Text = " ";
                if (string.IsNullOrWhiteSpace(telefonoEntry.Text)) telefonoEntry.Text = "0";
                if (emailEntry.Text == null) emailEntry.Text = " ";
                if (cifEntry.Text == null) cifEntry.Text = " ";
                if (string.IsNullOrWhiteSpace(descuentoEntry.Text)) descuentoEntry.Text = "0";
                // A number that is not an integer, such as a phone with spaces or a prefix, makes
                // int.Parse throw: nothing is saved, the user is told and the page stays open.
                try
                {
                    // Only 1 to 3 are kept for VAT type and tariff; for example, 0 or 7 becomes 1,
                    // while non-numeric text throws into the catch below.
                    if (int.Parse(tipo_ivaEntry.Text) < 1 || int.Parse(tipo_ivaEntry.Text) > 3) tipo_ivaEntry.Text = "1";
                    if (int.Parse(tarifaEntry.Text) < 1 || int.Parse(tarifaEntry.Text) > 3) tarifaEntry.Text = "1";
                    // The next code is one below the last code returned: a last code of -3 gives
                    // -4. If the lookup throws, the value 1 is set, which the next check turns
                    // into -1.
                    try { App.GlCli = (await App.Database.UltimoCodigo(1)).Codigo - 1; } catch (Exception) { App.GlCli = 1; }
                    // A result of zero or more means no negative codes exist yet, so numbering
                    // starts at -1. This keeps local codes apart from positive back-office codes.
                    if (App.GlCli >= 0) App.GlCli = -1;
                    await App.Database.SavePersonAsync(new Person
                    {

                        Razon_social = razon_socialEntry.Text,
                        Nombre_comercial = nombre_comercialEntry.Text,
                        Domicilio = domicilioEntry.Text,
                        Codigo_postal = int.Parse(codigo_postalEntry.Text),
                        Localidad = localidadEntry.Text,
                        Provincia = provinciaEntry.Text,
                        Telefono = int.Parse(telefonoEntry.Text),
                        Email = emailEntry.Text,
                        Cif = cifEntry.Text,
                        Tipo_iva = int.Parse(tipo_ivaEntry.Text),
                        Tarifa = int.Parse(tarifaEntry.Text),
                        Codigo = App.GlCli,
                        Descuento = Convert.ToDouble(descuentoEntry.Text),
                        Envio = "W"

                    });
                }
                catch (Exception ex)
                {
                    // Returning here skips the PopAsync below, so the entered values stay on
                    // screen for correction.
                    await DisplayAlert("Atencion", "No se ha guardado: " + ex.Message, "ACEPTAR");
                    return;
                }
            }
            // This line is also reached when the company name is blank, so the page then closes
            // without saving anything.
            Navigation.PopAsync();
        }
    }
}
