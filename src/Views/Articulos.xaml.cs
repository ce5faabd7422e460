/*
 * Lists articles from App.Database, fetching them again each time the page appears and after a
 * search. A search stores the entered text in App.Variable and then repeats the same
 * GetmanArticulosAsync call. Tapping a row saves its Codigo in App.GlArt and opens UI_Articulo
 * with that row's fields.
 */
using AlmeBex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Articulos : ContentPage
    {
        public Articulos()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing also runs when a pushed page is popped, so the list is fetched again on
            // return.
            listView.ItemsSource = await App.Database.GetmanArticulosAsync();
        }

        async void OnButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AltaArticulo());
        }

        async void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {

            // The query call takes no argument, so the search text is passed through this shared
            // static before the reload.
            App.Variable = objbusqueda.Text;
            listView.ItemsSource = await App.Database.GetmanArticulosAsync();

        }

        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            ArticuloC SeleccionArticulo = (ArticuloC)e.SelectedItem;
            // A cleared selection raises this event with a null item, so nothing is saved or
            // opened.
            if (SeleccionArticulo == null)
                return;
            App.GlArt = SeleccionArticulo.Codigo;

            try
            {
                Navigation.PushAsync(new UI_Articulo(SeleccionArticulo.Codigo, SeleccionArticulo.Descripcion, SeleccionArticulo.P_V_1, SeleccionArticulo.P_V_2, SeleccionArticulo.P_V_3, SeleccionArticulo.TIVA));
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
