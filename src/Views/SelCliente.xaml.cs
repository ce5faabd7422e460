/*
 * Shows the people from App.Database and refreshes the list each time the page appears. A search
 * replaces the list with TabsearchAsync results, with the search text passed through App.Variable.
 * One selection handler stores the chosen person in App's shared fields, saves it onto document
 * App.GlDoc and swaps this page for AltaDocumento. The other selection handler opens a detail
 * page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelCliente : ContentPage
    {
        public SelCliente()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloading here also refreshes the list after returning from a pushed page such as
            // AltaCliente.
            listView.ItemsSource = await App.Database.GetPeopleAsync();
        }

        private async void OnButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AltaCliente());
        }

        private async void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {
            // TabsearchAsync takes no argument, so the text must be stored in App.Variable before
            // the call.
            App.Variable = objbusqueda.Text;
            listView.ItemsSource = await App.Database.TabsearchAsync();
        }

        /// <summary>
        /// Fired by ListView.ItemSelected, which also fires when the selection is cleared;
        /// e.SelectedItem is then null and there is nothing to pick.
        /// </summary>
        private async void SelCli(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            Person cliente = (Person)e.SelectedItem;
            App.GlCli = cliente.ID;
            // The two values are joined without a separator, so "Acme" and "Madrid" give
            // "AcmeMadrid".
            App.GlCliente = cliente.Razon_social + cliente.Localidad;
            // Rewrites document App.GlDoc with the App-held date and total, this person and Cierre
            // 0.
            await App.Database.ActualizarDocumentoAsync(new Documento
            {
                Fecha = App.FechaAlb,
                IDCliente = cliente.ID,
                Total = App.TotalAlb,
                ID = App.GlDoc,
                Cierre = 0
            });
            // Popping before pushing replaces this page, so going back from AltaDocumento skips
            // the list.
            Navigation.PopAsync();
            Navigation.PushAsync(new AltaDocumento());
        }

        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            Person cliente = (Person)e.SelectedItem;
            // The fields are passed one by one, together with App.GlAgente.
            Navigation.PushAsync(new UI_Cliente(
                cliente.Razon_social,
                cliente.Nombre_comercial,
                cliente.Domicilio,
                cliente.Codigo_postal,
                cliente.Localidad,
                cliente.Provincia,
                cliente.Telefono,
                cliente.Email,
                cliente.Cif,
                cliente.Tipo_iva,
                cliente.Tarifa,
                cliente.ID,
                cliente.Codigo,
                cliente.Descuento,
                App.GlAgente));
        }
    }
}
