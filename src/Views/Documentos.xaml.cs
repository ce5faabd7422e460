/*
 * Page that lists collection documents from App.Database, filters them with the search bar text
 * and opens a CobroDoc page for a tapped document.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;


namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentos : ContentPage
    {
        public Documentos()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on every appearance, so returning from a pushed page shows the full stored
            // list again and drops any earlier search filter.
            listView.ItemsSource = await App.Database.GetDocCobEscAsync();
        }
        private async void OnButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AltaCliente());
        }
        private async void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {
            // TabsearchDocAsync is called without arguments, so the search text is handed over
            // through App.Variable, which must be set before the call.
            App.Variable = objbusqueda.Text;
            listView.ItemsSource = await App.Database.TabsearchDocAsync();
        }

        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItemChanged also fires with a null item when the selection is cleared, so
            // there is nothing to open.
            if (e.SelectedItem == null)
                return;
            DocCobEsc doccobesc = (DocCobEsc)e.SelectedItem;
            int numero = Convert.ToInt32 (doccobesc.Numero.ToString());
            
            try
            {
                Navigation.PushAsync(new CobroDoc(doccobesc.Numero, doccobesc.NomCli, doccobesc.Fecha, doccobesc.ImporteT, doccobesc.ImpCobrado));
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
