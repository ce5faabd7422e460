/*
 * Synchronization page that runs data transfers through App.Database. Recibir calls the client
 * load and then the article load. Enviar calls the client, document and cash-entry methods in that
 * order. RecibirEnviar runs Recibir and then Enviar. Each transfer switches the thread culture to
 * dot-decimal number formatting while its database calls run, switches back to comma-decimal
 * afterward, and shows App.GlCliente in the estado label.
 */
using AlmeBex.Models;
using System;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sincronizar : ContentPage
    {
        public Sincronizar()
        {            
            InitializeComponent();           
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The check repeats on every appearance while App.GlAgente equals 0, but it only shows
            // an alert, and nothing here stops the sync handlers from running afterward.
            if (App.GlAgente.Equals(0))
            {
                await DisplayAlert("Configuracion", "Agente no indicado ", "ACEPTAR");
            }
        }
        void Recibir(System.Object sender, System.EventArgs e)
        {



            // The culture is set on the current thread, so number formatting and parsing in the
            // calls that follow on this thread use it; 1234.5 formats as "1,234.5" here rather
            // than "1.234,5".
            var ci = new CultureInfo("es-ES");
            ci.NumberFormat.CurrencyDecimalSeparator = ".";
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = ",";
            ci.NumberFormat.CurrencyGroupSeparator = ",";
            Thread.CurrentThread.CurrentCulture = ci;
            App.Database.AltasClientesdeSql();
            // The label is updated after each step, so it shows App.GlCliente as it stands after
            // that call.
            estado.Text = App.GlCliente;

            App.Database.AltasArticulosdeSql();
            estado.Text = App.GlCliente;

            // Restores comma-decimal and dot-grouping once both calls return, so later code on
            // this thread formats 1234.5 as "1.234,5" again.
            var cib = new CultureInfo("es-ES");
            cib.NumberFormat.CurrencyDecimalSeparator = ",";
            cib.NumberFormat.NumberDecimalSeparator = ",";
            cib.NumberFormat.NumberGroupSeparator = ".";
            cib.NumberFormat.CurrencyGroupSeparator = ".";
            Thread.CurrentThread.CurrentCulture = cib;
        }


        void Enviar(System.Object sender, System.EventArgs e)
        {

            var ci = new CultureInfo("es-ES");
            ci.NumberFormat.CurrencyDecimalSeparator = ".";
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = ",";
            ci.NumberFormat.CurrencyGroupSeparator = ",";
            Thread.CurrentThread.CurrentCulture = ci;

            // Clients are sent first, then documents, then cash entries, all under the dot-decimal
            // culture set above.
            App.Database.AltaClienteAsql();
            App.Database.AltaDocumentoAsql();
            App.Database.AltaCajaAsql();
            estado.Text = App.GlCliente;
            var cib = new CultureInfo("es-ES");
            cib.NumberFormat.CurrencyDecimalSeparator = ",";
            cib.NumberFormat.NumberDecimalSeparator = ",";
            cib.NumberFormat.NumberGroupSeparator = ".";
            cib.NumberFormat.CurrencyGroupSeparator = ".";
           Thread.CurrentThread.CurrentCulture = cib;



        }


        void RecibirEnviar(System.Object sender, System.EventArgs e)
        {
            // Receiving finishes before sending starts, and each handler sets and restores the
            // thread culture on its own.
            Recibir(sender, e);
            Enviar(sender, e);
        }
    }
}
