/*
 * Shows and edits the stored configuration row with ID 1: company details, agent and employee
 * numbers, server credentials, e-mail and an automatic TPV switch. When the page appears, it makes
 * sure a row exists, copies the row's fields into the entries and mirrors the agent number and TPV
 * flag into App. Saving writes every entry back to row 1. Only after that write succeeds does it
 * update App's agent, employee, TPV flag and connection string and leave the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Configuracion : ContentPage
    {
        public Configuracion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown, so the entries reload from the stored row and unsaved
        /// edits are replaced.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //ago una query rapida para ver si existe registro si no creo uno 
            int c = await App.Database.GetCDAsync();
            // A count of zero means no row exists yet, so AltasConfiguracionSql is called before
            // row 1 is read.
            if (c == 0)
            {
                App.Database.AltasConfiguracionSql();
            }
            try
            {
                // Any exception from here on is swallowed with no message: fields already copied
                // keep their new text and the rest stay as they were.
                ConfiguradionDatos config = await App.Database.GetItemAsync(1);
                Crazon_socialEntry.Text = config.C_Razon_social;
                nombre_comercialEntry.Text = config.C_N_Comercial;
                domicilioEntry.Text = config.C_Domicilio;
                localidadEntry.Text = config.C_Localidad;
                provinciaEntry.Text = config.C_Provincia;
                cifEntry.Text = config.C_Cif;
                codigo_postalEntry.Text = Convert.ToString(config.C_CP);
                telefonoEntry.Text = config.C_Telefono;
                AgenteEntry.Text = Convert.ToString(config.C_Agente);
                EmpleadoEntry.Text = Convert.ToString(config.C_Empleado);
                ServidorEntry.Text = config.c_servidor;
                UsuarioEntry.Text = config.c_Usuario;
                paswordEntry.Text = config.C_Clave;

                // App.GlAgente and App.AuTp take the stored values at load time as well as after a
                // save.
                App.GlAgente = config.C_Agente;
                TpvAutomatico.IsToggled = config.TpvAuto;
                App.AuTp = config.TpvAuto;
                emailEntry.Text = config.C_Email;


            }
            catch (Exception)
            {
            }
        }

        public async void GuardarConfiguracion(object sender, EventArgs e)
        {

            try
            {
                // A null company name entry means no row was loaded into the page. The connection
                // string is built from the typed credentials, AltasConfiguracionSql is called, and
                // the entries are refilled from row 1 before the update below.
                if (Crazon_socialEntry.Text == null )
                {
                    // Database and Uid both take the user entry: server "srv", user "u" and
                    // password "p" give "Server=srv;Database=u;Uid=u;Pwd=p".
                    App.CadConexion = "Server=" + ServidorEntry.Text + ";Database=" + UsuarioEntry.Text + ";Uid=" + UsuarioEntry.Text + ";Pwd=" + paswordEntry.Text;
                    App.Database.AltasConfiguracionSql();
                    ConfiguradionDatos config = await App.Database.GetItemAsync(1);
                    Crazon_socialEntry.Text = config.C_Razon_social;
                    nombre_comercialEntry.Text = config.C_N_Comercial;
                    domicilioEntry.Text = config.C_Domicilio;
                    localidadEntry.Text = config.C_Localidad;
                    provinciaEntry.Text = config.C_Provincia;
                    cifEntry.Text = config.C_Cif;
                    codigo_postalEntry.Text = Convert.ToString(config.C_CP);
                    telefonoEntry.Text = config.C_Telefono;
                    AgenteEntry.Text = Convert.ToString(config.C_Agente);
                    EmpleadoEntry.Text = Convert.ToString(config.C_Empleado);
                    App.GlAgente = config.C_Agente;
                    TpvAutomatico.IsToggled = config.TpvAuto;
                    App.AuTp = config.TpvAuto;
                    emailEntry.Text = config.C_Email;
                }

                // Always overwrites row ID 1. Int32.Parse throws on empty or non-numeric postcode,
                // agent or employee text, and the first save finds no row when the server could not
                // be read: the user is told and the save stops before any of the App values below
                // change.
                await App.Database.ActualizarCDAsync(new ConfiguradionDatos
                {
                    C_Razon_social = Crazon_socialEntry.Text,
                    C_N_Comercial = nombre_comercialEntry.Text,
                    C_Cif = cifEntry.Text,
                    C_CP = Int32.Parse(codigo_postalEntry.Text),
                    C_Domicilio = domicilioEntry.Text,
                    C_Email = emailEntry.Text,
                    C_Localidad = localidadEntry.Text,
                    C_Provincia = provinciaEntry.Text,
                    C_Telefono = telefonoEntry.Text,
                    C_Agente = Int32.Parse(AgenteEntry.Text),
                    C_Empleado = Int32.Parse(EmpleadoEntry.Text),
                    c_servidor = ServidorEntry.Text,
                    c_Usuario = UsuarioEntry.Text,
                    C_Clave = paswordEntry.Text,
                    TpvAuto = TpvAutomatico.IsToggled,
                    ID = 1
                });
            }
            catch (Exception ex)
            {
                // Failures from the refill or the update land here; the exception's message is
                // shown and the page stays open.
                await DisplayAlert("Configuracion", "No se ha guardado: " + ex.Message, "ACEPTAR");
                return;
            }
            App.AuTp = TpvAutomatico.IsToggled;
            // These parses already succeeded while building the update, so they do not throw here.
            App.GlAgente = Int32.Parse(AgenteEntry.Text);
            App.GlEmpleado = Int32.Parse(EmpleadoEntry.Text);
            App.CadConexion = "Server=" + ServidorEntry.Text + ";Database=" + UsuarioEntry.Text + ";Uid=" + UsuarioEntry.Text + ";Pwd=" + paswordEntry.Text;
            
            // The page is popped only on this success path.
            Navigation.PopAsync();
        }
    }
}
