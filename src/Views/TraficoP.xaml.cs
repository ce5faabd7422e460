/*
 * Code-behind for a page that lists documents from App.Database, reloading them whenever it
 * appears, with handlers that push an AltaTrafico page or retitle this page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraficoP : ContentPage
    {
        public TraficoP()
        {
            InitializeComponent();
        }
        private async void AltaTrafico(object sender, EventArgs e)
        {
       
            Navigation.PushAsync(new AltaTrafico());
        }
        private async void MostrarFecha(object sender, EventArgs e)
        {
            // paginaTrafico is this page's x:Name.
            paginaTrafico.Title = "asdfasdf";

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loading here rather than in the constructor refreshes the list each time the page
            // comes back into view, such as after returning from a pushed page.
            lvOffers.ItemsSource = await App.Database.GetDocumentoAsync();
        }
    }
}
