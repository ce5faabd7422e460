/*
 * Page that builds an article from its entry fields, saves it through the app database and then
 * pops itself off the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AltaArticulo : ContentPage
	{
		public AltaArticulo ()
		{
			InitializeComponent ();
		}
        async void Altaarticulo(object sender, EventArgs e)
        {
            // The save runs only when both code and description have non-whitespace text; if
            // either is blank, nothing is stored and the page still closes.
            if (!(String.IsNullOrWhiteSpace(codigoEntry.Text) || String.IsNullOrWhiteSpace(descripcionEntry.Text)))
            {
                // Prices and VAT type are parsed straight from the entries, so blank or
                // non-numeric input throws here; the user is told and the page stays open.
                try
                {
                    // Awaiting the save means the page is popped only after the database call
                    // completes.
                    await App.Database.SaveArticuloAsync(new Articulo
                    {                  
                            Codigo = codigoEntry.Text,
                            Descripcion = descripcionEntry.Text,
                            P_V_1 = double.Parse(precio1Entry.Text),
                            P_V_2 = double.Parse(precio2Entry.Text),
                            P_V_3 = double.Parse(precio3Entry.Text),
                            TIVA = int.Parse(tivaEntry.Text)
                    });
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Atencion", "No se ha guardado: " + ex.Message, "ACEPTAR");
                    return;
                }
            }

            // Reached after a successful save or when a required field is blank.
            Navigation.PopAsync();
        }
    }
}
