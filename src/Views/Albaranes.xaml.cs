/*
 * Lists documents from App.Database, reloading them when the page appears and filtering them on
 * search. Creating a new document or selecting one fills shared App fields (document ID, client,
 * date, totals, Variable5) before the next page is pushed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Albaranes : ContentPage
	{
		public Albaranes ()
		{
			InitializeComponent ();
		}
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            listView.ItemsSource = await App.Database.GetDocumentoAsync();
        }
        async void OnButtonClicked(object sender, EventArgs e)
        {


            App.FechaAlb = DateTime.Now;

            try
            {
                // The new ID is the last document's ID plus one; if that lookup throws, it falls
                // back to an agent-based value, e.g. agent 3 gives 130000.
                App.GlDoc = (await App.Database.GetUltDocAsync(1)).ID + 1;
            }
            catch
            {
                App.GlDoc = App.GlAgente * 10000 + 100000;
            };
            App.Variable5 = "0";
            
            // The save is not awaited, so SelCliente is pushed without waiting for it to finish.
            App.Database.SaveDocumentoAsync(new Documento
            {
                ID = App.GlDoc,
                Fecha = App.FechaAlb,
                Cierre = 0
            });
            App.GlCli = 0; App.GlCliente = " "; App.TotalAlb = 0; App.PagadoAlb = 0;
            Navigation.PushAsync(new SelCliente());



        }

        async private void objbusqueda_SearchButtonPressed(object sender, EventArgs e)
        {
            // The query takes no argument, so the text is stored in App.Variable first.
            App.Variable = objbusqueda.Text;
            listView.ItemsSource = await App.Database.TabsearchDcAsync();
        }

        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {

            Documento2 objdoc = ((Documento2)e.SelectedItem);
            // The value is null when the selection is cleared.
            if (objdoc == null)
                return;

            App.GlCli = objdoc.IDCliente;
            App.GlDoc = objdoc.ID;
            App.GlCliente = objdoc.Razon_social;
            App.FechaAlb = objdoc.Fecha;
            App.TotalAlb = objdoc.Total;
            App.PagadoAlb = objdoc.Pagado;
            // For a new document this is "0", the same value set above.
            App.Variable5 = Convert.ToString(objdoc.Cierre);
            Navigation.PushAsync(new AltaDocumento());




        }

    }
}
