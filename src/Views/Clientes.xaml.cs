/*
 * Shows client records from App.Database in listView, reloading them each time the page appears
 * and replacing them with search results when the search bar's button is pressed. A tapped client
 * opens a detail page, and the button opens an entry page. The search text is placed in the shared
 * App.Variable just before TabsearchAsync is called, since that call takes no argument.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Font = Xamarin.Forms.Font;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Clientes : ContentPage
    {
        public Clientes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so returning from a pushed page refreshes the list.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            listView.ItemsSource = await App.Database.GetPeopleAsync();
        }

        async void OnButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AltaCliente());
        }

        async void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {

            // Set first so the text is already in place when TabsearchAsync runs.
            App.Variable = objbusqueda.Text;
            listView.ItemsSource = await App.Database.TabsearchAsync();
        }
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // A cleared selection raises this event with null; returning avoids a failed cast.
            if (e.SelectedItem == null)
                return;
            var cliente = (Person)e.SelectedItem;
            try
            {
                // Passes the person's fields one by one, plus the agent held in App.GlAgente.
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
                                                    App.GlAgente
                                                    ));
            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace unchanged.
                throw;
            }
        }
    }
}
