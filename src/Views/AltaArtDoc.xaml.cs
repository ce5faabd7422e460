/*
 * Adds one article line to the current document held in App state, either from values passed in or
 * from codes typed into the code entry. An empty code puts the page in point-of-sale mode, where
 * AltaTpv looks up each code and can save the line at once. calcular turns quantity, price and
 * discount into a net total and a gross total with taxes. Altaartidoc saves the shown line and
 * updates the document, whose running total lives in App.TotalAlb.
 */
using AlmeBex.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlmeBex.Views
{
    public partial class AltaArtDoc : ContentPage
    {

        /// <summary>
        /// variva is the tax multiplier applied to the net amount; cant holds the number parsed
        /// from the code entry.
        /// </summary>
        public double variva=0, ivass = 0, recsa = 0,cant=0;
        public Boolean TPVS;
        public string lote;
        public string lotes;
        public AltaArtDoc(string co,string de,double pre,double dto,double ivas,double recs)
        {
            InitializeComponent();
            if (co=="")
            {
                TPVS = true;
            }
            else
            {
                TPVS = false;
            }
            // With VAT 21 and surcharge 5.2, this gives (100 + 21 + 5.2) / 100 = 1.262.
            variva = (100 + ivas + recs) / 100;
            codigoEntry.Text = co;
            descripcionEntry.Text = de;
            precio1Entry.Text = System.Convert.ToString(pre);
            Dtoentry.Text = System.Convert.ToString(dto);
            ivass = ivas;
            recsa = recs;
        }
        protected override async void OnAppearing()
        {   
            // In automatic mode with point-of-sale entry, the save button's text is cleared.
            if(App.AuTp==true && TPVS==true)
            { 
                guardar.Text = "";
            }
            base.OnAppearing();


            // The default quantity and the focus are set only after a 600 ms wait.
            await Task.Delay(600);
            cantidadEntry.Text = "1";

            if (TPVS == true)
            { 
                codigoEntry.Focus();
            }
            else
            {
                cantidadEntry.Focus();
             
                // In point-of-sale mode these lists stay empty until AltaTpv finds a code.
                listView.ItemsSource = await App.Database.GetArtVendidosClienteAsync();
                SelLot.ItemsSource = await App.Database.GetArtiLotesAsync();
                
            }

        }

        private async void calcular(object sender, EventArgs e)
        {
            try {
                        // With quantity 2, price 10 and discount 15, multi is 20 and dtos is 17,
                        // so with variva 1.262 IvaLabel shows 21.454. Any parse failure is
                        // swallowed and leaves both labels as they were.
                        double multi = double.Parse(cantidadEntry.Text) * double.Parse(precio1Entry.Text);
                        double dtos = multi - ((multi * double.Parse(Dtoentry.Text)) / 100);

                        Total.Text = System.Convert.ToString(dtos);
                        IvaLabel.Text = System.Convert.ToString(dtos * variva);
                    } 
                catch  
                {  
                }
        }

        private async void AltaTpv(object sender, EventArgs e)
        {

            try
            {
                // A code that is not a number gives cant 0, so it is sent to the article lookup.
                cant = double.Parse(codigoEntry.Text);
            } 
            catch
            {
                cant = 0;
            }
            // A number strictly between 0 and 200, such as 5, is taken as a quantity. It moves to
            // the quantity entry, and the next code is awaited.
            if (cant < 200 && cant > 0)
            {
                cantidadEntry.Text = codigoEntry.Text;
                codigoEntry.Text = "";
                codigoEntry.Focus();
            }
            else
            {


                // App.GlArt is emptied before the lookup, so it is still empty afterwards only
                // when no article matched.
                App.GlArt = "";
                App.Database.ArtCod(codigoEntry.Text);
                if (App.GlArt == "")
                {
                    codigoEntry.Text = "";
                    descripcionEntry.Text = "*** COD INEXISTENTE ***";
                }
                else
                {
                    codigoEntry.Text = App.GlArt;


                    //----------------carga lista
                    listView.ItemsSource = await App.Database.GetArtVendidosClienteAsync();
                    //---------------carga lista lotes
                    SelLot.ItemsSource = await App.Database.GetArtiLotesAsync();

                    // Price, description, discount, VAT and surcharge are read from App fields
                    // after the lookup, and the tax multiplier is rebuilt from them.
                    precio1Entry.Text = System.Convert.ToString(App.Precio);
                    descripcionEntry.Text = App.GlArticulo;
                    Dtoentry.Text = App.Variable;
                    ivass = double.Parse(App.Variable1);
                    recsa = double.Parse(App.Variable2);
                    variva = (100 + ivass + recsa) / 100;

                    // Refreshes Total and IvaLabel now, because IvaLabel is added to the document
                    // total below.
                    calcular(precio1Entry, e);

                    double cantidad = double.Parse(cantidadEntry.Text);
                    double precio = double.Parse(precio1Entry.Text);

                    //------actualizo documento-----//

                    if (App.AuTp == true)
                    { 
                        // Only in automatic mode is the line saved straight away. The gross amount
                        // is added to the running total, and the document is rewritten with Cierre
                        // 0.
                        App.TotalAlb += double.Parse(IvaLabel.Text);
                        //actualiza el documento
                        await App.Database.ActualizarDocumentoAsync(new Documento
                        {
                            Fecha = App.FechaAlb,
                            IDCliente = App.GlCli,
                            Total = App.TotalAlb,
                            ID = App.GlDoc,
                            Cierre = 0
                        });

                        // The line keeps unit price, quantity and discount percentage, not the
                        // computed totals.
                        await App.Database.InslindocAsync(new LineasDoc
                        {
                            IDArticulo = App.GlArt,
                            IDDocumento = App.GlDoc,
                            Cantidad = double.Parse(cantidadEntry.Text),
                            Precio = double.Parse(precio1Entry.Text),
                            Descripcion = descripcionEntry.Text,
                            Descuento = double.Parse(Dtoentry.Text),
                            rec = recsa,
                            iva = ivass
                        });

                        codigoEntry.Text = "";
                        cantidadEntry.Text = "1";
                        codigoEntry.Focus();

                    }

                }
            }
        }

        /// <summary>
        /// Positions start at 1, so Mid("ABCDE", 2, 3) is Substring(1, 3), which gives "BCD".
        /// </summary>
        public static string Mid(string s, int a, int b)
        {
            return s.Substring(a - 1, b);


        }

        private async void Altaartidoc(object sender, EventArgs e)
        {


            double cantidad = double.Parse(cantidadEntry.Text);
            double precio = double.Parse(precio1Entry.Text);
            try
            {
                // With no lot selected the cast yields null, and reading ArtLote throws. The catch
                // then leaves lotes empty, so the description is stored unchanged.
                string loteVal = ((ArtiLotes)SelLot.SelectedItem).ArtLote.ToString();
                lotes = "Lote:(" + loteVal + ")";
            }
            catch { lotes = ""; }
            // The gross amount currently shown is added to the running total, whether or not
            // calcular has run since the last edit.
            App.TotalAlb += double.Parse(IvaLabel.Text);
            //actualiza el documento
            await App.Database.ActualizarDocumentoAsync(new Documento
            {
                Fecha = App.FechaAlb,
                IDCliente = App.GlCli,
                Total = App.TotalAlb,
                ID = App.GlDoc,
                Cierre = 0
            });

            await App.Database.InslindocAsync(new LineasDoc
            {
                IDArticulo = App.GlArt,
                IDDocumento = App.GlDoc,
                Cantidad = double.Parse(cantidadEntry.Text),
                Precio = double.Parse(precio1Entry.Text),
                Descripcion = descripcionEntry.Text + lotes,
                Descuento = double.Parse(Dtoentry.Text),
                rec = recsa,
                iva = ivass
            });
            // Outside point-of-sale mode the page closes after saving. Otherwise the fields are
            // cleared for the next code.
            if (TPVS == false)
            {
                Navigation.PopAsync();

            }
            else
            { 
                //limpia campos
                codigoEntry.Text = "";
                cantidadEntry.Text = "1";
                descripcionEntry.Text = "";
                precio1Entry.Text = "";
                Dtoentry.Text = "";
                IvaLabel.Text = "";
                Total.Text = "";
                codigoEntry.Focus(); 
            }

        }


    }
}
