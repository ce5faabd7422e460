/*
 * Shows one document's number, date, customer, total, collected and pending amounts, plus cash
 * already taken for it and not yet closed in the till, and records a new cash payment. The
 * constructor fills the labels and sums matching till entries; CobEfectivo saves a till entry with
 * the same Concepto format, Tipo 4 and Cierre 0, reports the payment to the database, then leaves
 * the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CobroDoc : ContentPage
    {
        public string identi;
        public CobroDoc(string Numero, string NomCli, DateTime Fecha,double ImporteT, double ImpCobrado)
        {
            InitializeComponent();
            this.identi = Numero;
            LabNumero.Text = Numero;
            LabFecha.Text = Convert.ToString(Fecha);
            LabCliente.Text = NomCli;
            LabImporte.Text = Convert.ToString(ImporteT);
            LabCobrado.Text = Convert.ToString(ImpCobrado);
            // Pending is total minus collected, e.g. 100 - 40 gives 60.
            LabPendiente.Text = Convert.ToString(ImporteT - ImpCobrado);
            // Matches the Concepto text that CobEfectivo writes, doubling single quotes so names
            // containing apostrophes keep the SQL valid.
            LabCobAntCie.Text = Convert.ToString(  App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Concepto='Cobro Efec ("+LabNumero.Text?.Replace("'", "''")+") "+LabCliente.Text?.Replace("'", "''")+"' and Tipo = 4 and Cierre=0"));
        }
        //INDICAR EL PAGO EN EFECTIVO 
        private async void CobEfectivo(object sender, EventArgs e)
        {
            try
            {
                // The till entry is saved before the invoice is marked paid; an empty or
                // non-numeric Cobrar throws here, nothing is recorded and the user is told.
                await App.Database.SaveCajaAsync(
               new AlmeBex.Caja
               {
                   Fecha = DateTime.Now,
                   Importe = double.Parse(Cobrar.Text),
                   Cierre = 0,
                   Tipo = 4,
                   Concepto = "Cobro Efec (" + LabNumero.Text + ") " + LabCliente.Text,
                   FacturaEsc = LabNumero.Text
               });
                // The amount is passed scaled by 100, so 12.5 becomes 1250.
                App.Database.CobroDocEscritorio(LabNumero.Text, (double.Parse(Cobrar.Text)*100));
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Any exception, such as an unparsable amount, is reported with its message.
                await DisplayAlert("Cobro", "No se ha cobrado: " + ex.Message, "ACEPTAR");
            }
        }
    }
}
