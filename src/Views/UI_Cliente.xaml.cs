/*
 * Edits or deletes one customer record, with entries pre-filled from the constructor arguments.
 * Longitude and latitude come from App.LocLat and App.LocLon when the page is built, not from the
 * arguments. Saving rebuilds a Person from the entries and passes it to
 * App.Database.ActualizarPersonAsync, then leaves the page. Deleting asks for confirmation first
 * and then leaves the page either way. The constructor's ID, kept in identi, is what ties both
 * handlers to the same record.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Forms9Patch;


namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UI_Cliente : ContentPage
    {
        /// <summary>
        /// Record ID from the constructor, sent as Person.ID by both the update and the delete.
        /// </summary>
        public int identi;
        public bool respuesta;
        public double loncli;
        public double latcli;
        public UI_Cliente(string rs, 
            string rc, 
            string domi, 
            int cp, 
            string lo, 
            string pr, 
            int te, 
            string em, 
            string ci, 
            int iv, 
            int ta, 
            int ide, 
            int codigo,
            double dto,
            int age)
        {
            InitializeComponent();
            // Saving writes these two values back as ClieLon and ClieLat unless the user edits the
            // entries, so the record takes on whatever App held when the page opened.
            latcli = App.LocLat;
            loncli = App.LocLon;
            // ToString here and double.Parse on save both use the current culture, so an unedited
            // value parses back the same way.
            CliLonEntry.Text = loncli.ToString();
            CliLatEntry.Text = latcli.ToString();
            identi = ide;
            razon_socialEntry.Text = rs;
            nombre_comercialEntry.Text = rc;
            domicilioEntry.Text = domi;
            codigo_postalEntry.Text = Convert.ToString(cp);
            localidadEntry.Text = lo;
            provinciaEntry.Text = pr;
            telefonoEntry.Text = Convert.ToString(te);
            emailEntry.Text = em;
            cifEntry.Text = ci;
            tipo_ivaEntry.Text = Convert.ToString(iv);
            tarifaEntry.Text = Convert.ToString(ta);
            LabelCodigo.Text = Convert.ToString(codigo);
            descuentoEntry.Text = Convert.ToString(dto);
            agenteEntry.Text = Convert.ToString(age);    
        }

        async void guardarregistro(object sender, EventArgs e)
        {       
            // Any entry left empty or not numeric makes int.Parse/double.Parse throw before the
            // update runs: nothing is saved, the user is told and the page stays open. Envio is
            // always set to "W" on save.
            try
            {
                await App.Database.ActualizarPersonAsync(new Person
                {
                    ID = identi,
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
                    Descuento = double.Parse(descuentoEntry.Text),
                    Codigo = int.Parse(LabelCodigo.Text),
                    Envio = "W",
                    ClieLon = double.Parse(CliLonEntry.Text),
                    ClieLat = double.Parse(CliLatEntry.Text)
                });
            }
            catch (Exception ex)
            {
                await DisplayAlert("Atencion", "No se ha guardado: " + ex.Message, "ACEPTAR");
                return;
            }

            // The pop is discarded rather than awaited, so the handler ends before the navigation
            // finishes.
            _ = Navigation.PopAsync();
        }

        async void eliminaregistro(object sender, EventArgs e)
        {
            // DisplayAlert returns true only for the "Aceptar " button.
            if(await DisplayAlert("Atencion", "Eliminar cliente " + razon_socialEntry.Text, "Aceptar ", "Cancelar"))
            {              
                // Only ID is set, so the delete identifies the record by that key alone.
                await App.Database.EliReg( new Person
                {
                    ID = identi
                });               
            }
            // Runs even after "Cancelar", so the page closes whether or not anything was deleted.
            _ = Navigation.PopAsync();
        }
    }

}
