/*
 * Shows one document's header and lines and records payments against it. The client, date, total,
 * amount paid and document id come from static values on App, and the lines come from
 * App.Database.DocAsync. Each payment handler saves a Caja entry, writes the new paid total to the
 * Documento row with a SQL update, and raises App.PagadoAlb. That keeps the pending label in step.
 * Buttons push other pages, and the shared App values are reread in OnAppearing when the page
 * shows again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltaDocumento : ContentPage
    {
        /// <summary>
        /// The date and document id are set only here, while the client and total are also
        /// refreshed in OnAppearing.
        /// </summary>
        public AltaDocumento()
        {
            InitializeComponent();
            Cliente.Text = App.GlCliente;
            Fechaalbaran.Text = Convert.ToString(App.FechaAlb);
            totalalbaran.Text = App.TotalAlb.ToString("###,###,##0.00");
            Albaran.Text = Convert.ToString(App.GlDoc);
        }

        /// <summary>
        /// Runs each time the page becomes visible, including after a pushed page returns, so the
        /// labels pick up changed App values. For example, a total of 120.5 with 20 paid shows a
        /// pending amount of "100.50".
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Cliente.Text = App.GlCliente;
            totalalbaran.Text = App.TotalAlb.ToString("###,###,##0.00");
            pendientecobro.Text =(App.TotalAlb-App.PagadoAlb).ToString("###,###,##0.00");
            // When Variable5 is "-1", the client, article and sign buttons are disabled and the
            // payment button is relabelled "Cobro".
            if (App.Variable5 == "-1")
            { botCli.IsEnabled = false;
                botArt.IsEnabled = false;
                CobroAlbaran.Text = "Cobro";
                FirmarDoc.IsEnabled = false;
            }
            listView.ItemsSource = await App.Database.DocAsync();
        }



        async void SelArt(object sender, EventArgs e)
        {
             Navigation.PushAsync(new SelArticulos());

        }
        async void Imprimir_Doc(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ImpPdf());
        }

        

        /// <summary>
        /// Opens the CobDoc panel with the whole pending amount pre-filled, which the user may
        /// edit.
        /// </summary>
        async void InsCobro(object sender, EventArgs e)
        {
           CobDoc.IsVisible = true;
            Importe.Text = pendientecobro.Text;


        }

        async void btnEfe(object sender, EventArgs e)
        {
            CobDoc.IsVisible = false ;
            // The "0" prefix lets an empty field parse as 0, so nothing is recorded, and "25"
            // becomes "025", which parses as 25.
            if (double.Parse("0" + Importe.Text) != 0) {
                // Tipo 1 marks a cash entry, and btnTar uses 2 for card.
                await App.Database.SaveCajaAsync(new AlmeBex.Caja()
                {
                    Fecha = DateTime.Now,
                    IDDocumento = App.GlDoc,
                    Importe = double.Parse("0" + Importe.Text),
                    Cierre = 0,
                    Tipo = 1,
                    Concepto = "Cobro albaran efectivo"
                });
                string SumP = Convert.ToString(App.PagadoAlb + double.Parse("0" + Importe.Text));
                // The SQL statement needs a dot as the decimal separator, so a culture comma such
                // as "45,5" becomes "45.5".
                SumP = SumP.Replace(",", ".");
                App.Database.sql("update Documento SET Pagado = " + SumP + " where id=" + App.GlDoc.ToString());
                // The in-memory paid total is raised to match the value just written to the
                // database.
                App.PagadoAlb = App.PagadoAlb + double.Parse("0" + Importe.Text);
                pendientecobro.Text = Convert.ToString(App.TotalAlb - App.PagadoAlb);
            }

        }

        async void btnTar(object sender, EventArgs e)
        {
            CobDoc.IsVisible = false;
            if (double.Parse("0" + Importe.Text) != 0)
            {
                await App.Database.SaveCajaAsync(new AlmeBex.Caja()
                {
                    Fecha = DateTime.Now,
                    IDDocumento = App.GlDoc,
                    Importe = double.Parse("0" + Importe.Text),
                    Cierre = 0,
                    Tipo = 2,
                    Concepto = "Cobro albaran tarjeta"
                });
                string SumP = Convert.ToString(App.PagadoAlb + double.Parse("0" + Importe.Text));
                SumP = SumP.Replace(",", ".");
               App.Database.sql("update Documento SET Pagado = " + SumP + " where id=" + App.GlDoc.ToString());
                App.PagadoAlb = App.PagadoAlb + double.Parse("0" + Importe.Text);
                var sumpendiente = App.TotalAlb - App.PagadoAlb;
                // The card handler formats the pending amount, while the cash handler writes it
                // unformatted.
                pendientecobro.Text = sumpendiente.ToString("###,###,##0.00");
            }
        }

        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and there is nothing to open
            // then.
            if (e.SelectedItem == null)
            {
                return;
            }

            LineaDoc2 ld = (LineaDoc2)e.SelectedItem;
            try
            {
                // The selected line's fields go to the UlAlbLin constructor.
                Navigation.PushAsync(new UlAlbLin(ld.ID ,ld.Codigo ,ld.Descripcion ,ld .Cantidad ,ld .Descuento , ld.Precio, ld.IvaI, ld.RecI));
            }
            catch (Exception)
            {
                throw;
            }


        }

        async void InsCobro2(object sender, EventArgs e)
        {
            string ImporteS = "0";
            int tipos = 1;
            double Imported = 0;
            string action =await DisplayActionSheet("Cobro albaran", "Aceptar", "Cancelar", "Cobrado todo en efectivo", "cobrado todo con tarjetero", "Cobrado parte efectivo", "Cobrado parte Tarjetero");
            // A null result or the "Cancelar" button ends the handler without recording anything.
            if (action == null || action == "Cancelar")
            {
                return;
            }
            // The "all paid" options take the whole outstanding amount from the label, and the
            // partial ones the amount typed in Importe.
            if (!(action == "Cobrado parte efectivo" || action == "Cobrado parte Tarjetero"))
            {
                ImporteS = pendientecobro.Text;
            }
            else
            {
                ImporteS = "0" + Importe.Text;
            }
            // Both card options record Tipo 2, and all other choices keep Tipo 1 for cash.
            if(action == "cobrado todo con tarjetero" || action == "Cobrado parte Tarjetero" )
            {
                tipos = 2;
            }
            Imported = double.Parse(ImporteS);
            // The amount is checked against the parsed pending label. For example, 60 typed
            // against 50 pending shows an alert and stores nothing.
            if (Imported > double.Parse(pendientecobro.Text)) {

                await DisplayAlert("Cobro Albaran", "cobro es superior a lo pendiente del albaran ", "Aceptar", "Cancelar");
            }
            else
            {
                // PagadoAlb is raised before saving, so SumP below holds the new paid total, not
                // the increment.
                App.PagadoAlb +=Imported;
                pendientecobro.Text = Convert.ToString(App.TotalAlb - App.PagadoAlb);
                await App.Database.SaveCajaAsync(new AlmeBex.Caja()
                {
                    Fecha = DateTime.Now,
                    IDDocumento = App.GlDoc,
                    Importe = Imported,
                    Cierre = 0,
                    Tipo = tipos,
                    Concepto = action
                });
                string SumP = Convert.ToString(App.PagadoAlb);
                SumP = SumP.Replace(",", ".");
                App.Database.sql("update Documento SET Pagado = " + SumP + " where id=" + App.GlDoc.ToString());
            }
        }

        async void btnFir(object sender, EventArgs e)
        {
            CobDoc.IsVisible = false;
            Navigation.PushAsync(new Firma());
        }

        async void SelCli(object sender, EventArgs e)
        {
            // This page is popped before SelCliente is pushed, so the client selection takes its
            // place on the navigation stack.
            Navigation.PopAsync();
            Navigation.PushAsync(new SelCliente());

        }
        


    }
}
