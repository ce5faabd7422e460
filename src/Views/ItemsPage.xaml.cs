/*
 * Lists items and nearby clients, and starts a new document for a chosen client, keeping the
 * working state in static fields on App. OnAppearing reads configuration record 1 and sets the
 * next document number in App.GlDoc. It also builds the connection string, refreshes the device
 * position and fills listView with nearby clients. OnSelection depends on that earlier step,
 * because it saves a Documento under the current App.GlDoc before opening AltaDocumento.
 */
using System;
using System.ComponentModel;
using AlmeBex.Views;
using AlmeBex.ViewModels;
using AlmeBex.Models;
using Xamarin.Forms;



namespace AlmeBex.Views
{   
    [DesignTimeVisible(false)]
    public partial class ItemsPage : ContentPage
    {
        ItemsViewModel viewModel;

       

        public ItemsPage()
        {
            InitializeComponent();

            // The same instance is kept in the field so OnAppearing can check whether its Items
            // are already loaded.
            BindingContext = viewModel = new ItemsViewModel();
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Item;
            if (item == null)
                return;

            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection arrives when the list selection is cleared, and it is ignored.
            if (e.SelectedItem == null)
                return;
            App.FechaAlb = DateTime.Now;
            App.Variable5 = "0";

            // The direct cast throws if the list holds anything other than Person.
            var item = (Person)e.SelectedItem;

            App.GlCli = item.ID;

            App.GlCliente = item.Razon_social + item.Localidad;
            App.TotalAlb = 0; App.PagadoAlb = 0;


            // The save is not awaited, so AltaDocumento is pushed without waiting for it to
            // finish.
            App.Database.SaveDocumentoAsync(new Documento
            {

                ID = App.GlDoc,
                Fecha = App.FechaAlb,
                Cierre = 0

            });

            Navigation.PushAsync(new AltaDocumento());
        }

        async void Trafico(object sender, EventArgs e)
        {


            await Navigation.PushModalAsync(new NavigationPage(new TraficoP()));
        }

        async void TodoCliente(object sender, EventArgs e)
        {
            try
            {
                await App.Database.GeolocalizacionAsync();
                // Latitude is scaled by 10000 and rounded to a whole number, for example 40.41678
                // gives "404168", which is parsed into LocLat2. The box then shows the raw degrees
                // again.
                LocLatitud.Text = ((App.LocLat) * 10000).ToString("########0");
                App.LocLat2 = double.Parse(LocLatitud.Text);
                LocLatitud.Text = (App.LocLat).ToString();
                LocLongitud.Text = ((App.LocLon) * 10000).ToString("########0");
                App.LocLon2 = double.Parse(LocLongitud.Text);
                LocLongitud.Text = (App.LocLon).ToString();

                // Any failure in the geolocation or query steps is swallowed, leaving the fields
                // and list as they were.
                listView.ItemsSource = await App.Database.ClientesCercaAsync();
            }
            catch
            {

            }

        }

        async void AbrirCaja(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new Caja()));
            
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            var config = await App.Database.GetItemAsync(1);
            try
            {
                var ult = await App.Database.GetUltDocAsync(1);
                App.GlDoc = ult.ID + 1;
            }
            catch
            {
                // With no previous document, numbering starts from the agent value already held,
                // because config is copied into GlAgente only further down. For example, an agent
                // value of 3 gives 130000.
                App.GlDoc = App.GlAgente * 10000 + 100000;
            }
            
            try
            {
                App.GlAgente = config.C_Agente;
                App.AuTp = config.TpvAuto;
                App.CadConexion = "Server=" + config.c_servidor + ";Database=" + config.c_Usuario + ";Uid=" + config.c_Usuario + ";Pwd= " + config.C_Clave;

                await App.Database.GeolocalizacionAsync();
                LocLatitud.Text = ((App.LocLat) * 10000).ToString("########0");
                App.LocLat2 = double.Parse(LocLatitud.Text);
                LocLatitud.Text = (App.LocLat).ToString();
                LocLongitud.Text = ((App.LocLon) * 10000).ToString("########0");
                App.LocLon2 = double.Parse(LocLongitud.Text);
                LocLongitud.Text = (App.LocLon).ToString();

                listView.ItemsSource = await App.Database.ClientesCercaAsync();


            
            }

            catch
            {

            }

            // Items are loaded only when the list is empty, so returning to the page does not
            // reload them.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);

          
        }
    }
}
