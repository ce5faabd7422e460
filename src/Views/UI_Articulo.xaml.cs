/*
 * Edits one article on a Xamarin.Forms page. The constructor fills the entry fields from the
 * values passed in and keeps the original code in identi, and OnAppearing reloads two lists from
 * App.Database. The handlers save the edited article, add a barcode record or a lot record from
 * the shared EanEntry field, delete the lot tapped in listView2 after confirmation, or delete the
 * article and return to the previous page.
 */
using AlmeBex.Models;
using System;
using System.IO;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UI_Articulo : ContentPage
    {
      /// <summary>
      /// Code as given at construction; eliminaregistro deletes by this value, so editing
      /// codigoEntry does not change which article is deleted.
      /// </summary>
      public string identi;
      public bool respuesta;
        /// <summary>
        /// ID of the lot last tapped; OnSelectionLOT sets it just before eliminarlote reads it.
        /// </summary>
        public int itemlot;
        protected override async void OnAppearing()
        {
            // Runs on every appearance, so both lists are reloaded after returning from pages
            // pushed on top, such as TomarFoto.
            listView.ItemsSource = await App.Database.GetArtiMascodiAsync();
            listView2.ItemsSource = await App.Database.GetArtiLotesAsync();
            base.OnAppearing();
        }
        void OnSelectionLOT(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            var sellote = (ArtiLotes)e.SelectedItem;
            itemlot = sellote.ID;
            // Tapping a lot immediately offers to delete it; eliminarlote is not awaited, so this
            // handler returns before the user answers.
            eliminarlote();
        }
        public UI_Articulo(string co,string de,double p1,double p2,double p3, int tivas)
        {
            InitializeComponent();
            identi = co;
            codigoEntry.Text = co;
            descripcionEntry.Text = de;
            // Convert.ToString uses the current culture, matching the double.Parse calls in
            // guardarregistro that read these fields back.
            precio1Entry.Text = Convert.ToString(p1);
            precio2Entry.Text = Convert.ToString(p2);
            precio3Entry.Text = Convert.ToString(p3);
            tivaEntry.Text = Convert.ToString(tivas);
        }
        private async void eliminarlote()
        {
            if (await DisplayAlert("Atencion", "Eliminar LOTE ", "Aceptar ", "Cancelar"))
            {
                // The lot is passed to EliLotes with only its ID filled in.
                await App.Database.EliLotes(new ArtiLotes
                {
                    ID = itemlot
                });
                
            }

            // Runs whether the user confirmed or cancelled, so listView2 is refreshed either way.
            listView2.ItemsSource = await App.Database.GetArtiLotesAsync();

        }
        private async void guardarregistro(object sender, EventArgs e)
        {
            // double.Parse and int.Parse throw on empty or non-numeric text; the user is told and
            // the page stays open with nothing saved.
            try
            {
                await App.Database.ActualizarArticuloAsync(new Articulo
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
            // Reached only after a successful save; the page closes without awaiting navigation.
            Navigation.PopAsync();
        }
        private async void CrearEan(object sender, EventArgs e)
        {
           try
           {
                await App.Database.SaveArtimascodiAsync(new Artimascodi
                {
                    Ean_Codigo = codigoEntry.Text,
                    Ean_Ean = EanEntry.Text,
                    Ean_Envio = "W"
                });
                EanEntry.Text = "";

                // The list is reloaded only after a successful save; on failure it is left as it
                // was.
                listView.ItemsSource = await App.Database.GetArtiMascodiAsync();
            }
            catch
            {
                // Any failure of the save is reported as an existing EAN; ArtCod1 receives the
                // typed text before the field is cleared, and the toast then shows App.GlArt and
                // App.GlArticulo.
                App.Database.ArtCod1(EanEntry.Text);
                EanEntry.Text = "";
                Toast.Create("Ean existente ", "Codigo " + App.GlArt + " Descripcion " + App.GlArticulo);
            }
        }


        /// <summary>
        /// Uses the same EanEntry field as CrearEan, so the typed text becomes the lot value here.
        /// </summary>
        private async void CrearLot(object sender, EventArgs e)
        {
            try
            {
                await App.Database.SaveArtiLotesAsync(new ArtiLotes
                {
                   
                    Art_Codigo = codigoEntry.Text,
                    ArtLote = EanEntry.Text,
                    Art_Envio = "W"
                });
                EanEntry.Text = "";


                // Refresh Again
                listView2.ItemsSource = await App.Database.GetArtiLotesAsync();
            }
            catch (Exception ex)
            {
                // EanEntry is not cleared on failure, so the user can correct the text and retry.
                Toast.Create("Lote no guardado", ex.Message);
            }
        }



        private async void fotoarticulo(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TomarFoto());
        }
        private async void eliminaregistro(object sender, EventArgs e)
        {
            if (await DisplayAlert("Atencion",
                         "Eliminar articulo " + codigoEntry.Text, // Pregunta
                         "Aceptar ", // Texto boton de confirmacion
                         "Cancelar")) // Texto boton de cancelar
            {
                await App.Database.EliRegArticulo(new Articulo
                {
                    Codigo = identi
                });

            }
            // The page closes whether or not the deletion was confirmed.
            Navigation.PopAsync();
        }
    }
}
