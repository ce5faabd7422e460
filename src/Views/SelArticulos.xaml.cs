/*
 * Shows articles from the app database, narrows them on search, and when one is tapped stores it
 * in App-wide fields and replaces this page with an AltaArtDoc page holding its details.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelArticulos : ContentPage
    {

        public SelArticulos()
        {
            InitializeComponent();

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The list is reloaded each time the page appears.
            listView.ItemsSource = await App.Database.GetArticuloscAsync();

        }

        async void OnButtonClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
            Navigation.PushAsync(new AltaArtDoc("", "", 0, 0, 0, 0));
        }

        async void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {
            // The search call takes no text argument, so the text is stored on App before it runs.
            App.Variable = objbusqueda.Text;

            listView.ItemsSource = await App.Database.ATabsearchartAsync();

        }

        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing a selection raises this event with a null item.
            if (e.SelectedItem == null)
                return;
            var selected = (ArticuloC)e.SelectedItem;
            App.GlArt = selected.Codigo;
            // Code and description are joined with no separator, so "A1" and "Bolt" give "A1Bolt".
            App.GlArticulo = selected.Codigo + selected.Descripcion;
            Navigation.PopAsync();
            Navigation.PushAsync(new AltaArtDoc(selected.Codigo, selected.Descripcion, selected.Precio, selected.Descuento, selected.Iva, selected.Rec));
            

        }


    }
}
