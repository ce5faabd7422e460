using System;
using AlmeBex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AlmeBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Caja : ContentPage
    {
        public int tipo;
        string billetescierre;
        double efectivo;
        public Caja()
        {
            InitializeComponent();
            listView.ItemTemplate = CrearPlantillaMovimientos();
        }
        protected override async void OnAppearing()
        {
            Ventas.Text = Convert.ToString(App.Database.SumCajaAlbaranes(0));
            FecCie.Text= App.Database.sqlCajaUltCierre("SELECT Caja.Concepto from Caja where Tipo=9 ;");
            // Each total covers only the open period (Cierre=0). The tipo codes are 1 contado, 3
            // reposicion, 5 pagos, 2 tarjeta and 4 documento.
            Contado.Text = Convert.ToString(App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Tipo=1 and Cierre=0"));
            Reposicion.Text = Convert.ToString(App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Tipo=3 and Cierre=0"));
            Pagos.Text = Convert.ToString(App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Tipo=5 and Cierre=0"));
            Tarjeta.Text = Convert.ToString(App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Tipo=2 and Cierre=0"));
            Documento.Text = Convert.ToString(App.Database.sqlCajaDouble("SELECT ROUND(SUM(Caja.importe),2) as Importe from Caja where Tipo=4 and Cierre=0"));
            // Expected cash is contado + documento + reposicion - pagos, with tarjeta left out.
            // For example, 100 + 20 + 50 - 30 = 140. The "0" prefix lets an empty field parse as
            // 0.
            EFECTIVO.Text = Convert.ToString(double.Parse("0" + Contado.Text) + double.Parse("0" + Documento.Text) + double.Parse("0" + Reposicion.Text) - double.Parse("0" + Pagos.Text));
            SAL.Text = EFECTIVO.Text;
            base.OnAppearing();
            Cierre.IsEnabled = false;         
            listView.ItemsSource = await App.Database.DetalledeCajaptecierre();
        }


        async void VerDocumentos(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Documentos());
        }
        async void ReposicionFoco(object sender, System.EventArgs e)
        {
            Frame2.IsVisible = true;
            // tipo decides which total BotonGuardar adds the entered amount to.
            tipo = 3;
            titulocaja.Text = "REPOSICION";
        }
        async void DETALLE (object sender, System.EventArgs E)
        {
            DetalleCaja.IsVisible = true;
        }
        async void PAGOFoco(object sender, System.EventArgs e)
        {
            Frame2.IsVisible = true;
            tipo = 5;
            titulocaja.Text = "PAGO";
        }


        async void BotonGuardar(object sender, System.EventArgs e) {
            // An empty or zero amount saves nothing, but the frame still closes and the list
            // reloads.
            if (double.Parse("0"+Importe.Text) != 0) {
                await App.Database.SaveCajaAsync(new AlmeBex.Caja
                {
                    Fecha = System.DateTime.Now,
                    Importe = double.Parse (Importe.Text),
                    Cierre = 0,
                    Tipo=tipo,
                    Concepto=concepto.Text
                });
                // Any tipo other than 3 is added to Pagos.
                if (tipo == 3) { Reposicion.Text = Convert.ToString(double.Parse("0" + Reposicion.Text) + double.Parse(Importe.Text)); }
                else { Pagos.Text = Convert.ToString(double.Parse("0" + Pagos.Text) + double.Parse(Importe.Text)); };

                concepto.Text = "";
                Importe.Text = "";
                // Recomputed with the same formula as in OnAppearing so the shown cash matches the
                // new entry.
                EFECTIVO.Text = Convert.ToString(double.Parse("0" + Contado.Text) + double.Parse("0" + Documento.Text) + double.Parse("0" + Reposicion.Text) - double.Parse("0" + Pagos.Text));
            };
            Frame2.IsVisible = false;
            listView.ItemsSource = await App.Database.DetalledeCajaptecierre();
        }

        async void Cierre2(object sender, System.EventArgs e)
        {
            // Counted cash minus expected cash. For example, a count of 120.5 against an expected
            // 100 gives 20.5. Both are parsed under the thread's current culture, before the
            // switch below.
            double saldo = double.Parse(cuenta.Text) - double.Parse(EFECTIVO.Text);
            // Dot decimals are set before any SQL text is built. Otherwise Convert.ToString(saldo)
            // could produce "20,5", which the INSERT would read as two separate values.
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("es-ES", true);
            customCulture.NumberFormat.CurrencyDecimalSeparator = ".";
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            customCulture.NumberFormat.NumberGroupSeparator = ",";
            customCulture.NumberFormat.CurrencyGroupSeparator = ",";
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
            // A surplus is booked as a tipo 3 entry and a shortfall as a tipo 5 entry, both with a
            // positive amount. A saldo of exactly zero goes to the else branch.
            if (saldo > 0)
            {
                App.Database.sql("insert into Caja (Fecha,Tipo,Concepto,Importe,Cierre)  values ('" + System.DateTime.Now.ToString() + "',3,'Regularizacion " + System.DateTime.Now.ToString() + "', " + Convert.ToString(saldo) + " , 0)  ;");

            }
            else
            {
                App.Database.sql("insert into Caja (Fecha,Tipo,Concepto,Importe,Cierre)  values ('" + System.DateTime.Now.ToString() + "',5,'Regularizacion " + System.DateTime.Now.ToString() + "', " + Convert.ToString(-saldo) + " , 0)  ;");
            }
            // This tipo 9 row marks the closure, and OnAppearing reads its Concepto to fill
            // FecCie.
            App.Database.sql("insert into Caja (Fecha,Tipo,Concepto,Importe,Cierre)  values ('" + System.DateTime.Now.ToString() + "',9,'cierre caja " + System.DateTime.Now.ToString() + "', 0 , 0)  ;");
            // Gives the next closure number: one more than the highest Cierre on any row, or 1 if
            // every row is still 0. It must run after the inserts above so those rows are stamped
            // with it.
            string cierre = Convert.ToString(App.Database.sqlCajaDouble("select max(Caja.Cierre+1) as Importe from Caja;"));
            // Stamps every open row with this closure number, including the regularization and
            // marker rows just inserted.
            App.Database.sql("UPDATE Caja SET Cierre="+cierre+" where Cierre=0");
            App.Database.sql("UPDATE Documento SET Cierre=" + cierre + " where Cierre=0");
            // The opening balance is saved after the UPDATEs so it keeps Cierre=0 and starts the
            // next period as a reposicion. efectivo and billetescierre stay at their defaults if
            // calculo never ran.
            await App.Database.SaveCajaAsync(new AlmeBex.Caja
            {
                Fecha = System.DateTime.Now,
                Importe = efectivo,
                Cierre = 0,
                Tipo = 3,
                Concepto = "Apertura "+System.DateTime.Now.ToString() + " " + billetescierre
            });
            // Switches to comma decimals and dot grouping once the SQL strings are built.
            System.Globalization.CultureInfo customCulture2 = new System.Globalization.CultureInfo("es-ES", true);
            customCulture2.NumberFormat.CurrencyDecimalSeparator = ",";
            customCulture2.NumberFormat.NumberDecimalSeparator = ",";
            customCulture2.NumberFormat.NumberGroupSeparator = ".";
            customCulture2.NumberFormat.CurrencyGroupSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture2;
            await DisplayAlert("Caja", "Cierre completado ", "ACEPTAR");
            Navigation.PopAsync();


        }

        /// <summary>
        /// Each of these handlers adds one to its count field. double.Parse throws if the field is
        /// empty.
        /// </summary>
        async void b50000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f50000.Text);
            a += 1;
            f50000.Text = Convert.ToString(a);
        }
        async void b20000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f20000.Text);
            a += 1;
            f20000.Text = Convert.ToString(a);
        }
        async void b10000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f10000.Text);
            a += 1;
            f10000.Text = Convert.ToString(a);
        }
        async void b05000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f05000.Text);
            a += 1;
            f05000.Text = Convert.ToString(a);
        }
        async void b02000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f02000.Text);
            a += 1;
            f02000.Text = Convert.ToString(a);
        }
        async void b01000(object sender, System.EventArgs e)
        {
            double a = double.Parse(f01000.Text);
            a += 1;
            f01000.Text = Convert.ToString(a);
        }
        async void b00500(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00500.Text);
            a += 1;
            f00500.Text = Convert.ToString(a);
        }
        async void b00200(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00200.Text);
            a += 1;
            f00200.Text = Convert.ToString(a);
        }
        async void b00100(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00100.Text);
            a += 1;
            f00100.Text = Convert.ToString(a);
        }
        async void b00050(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00050.Text);
            a += 1;
            f00050.Text = Convert.ToString(a);
        }
        async void b00020(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00020.Text);
            a += 1;
            f00020.Text = Convert.ToString(a);
        }
        async void b00010(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00010.Text);
            a += 1;
            f00010.Text = Convert.ToString(a);
        }
        async void b00005(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00005.Text);
            a += 1;
            f00005.Text = Convert.ToString(a);
        }
        async void b00002(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00002.Text);
            a += 1;
            f00002.Text = Convert.ToString(a);
        }
        async void b00001(object sender, System.EventArgs e)
        {
            double a = double.Parse(f00001.Text);
            a += 1;
            f00001.Text = Convert.ToString(a);
        }

        /// <summary>
        /// Blank count fields are set to "0" so the parses of all fifteen fields do not throw.
        /// </summary>
        async void calc(object sender, System.EventArgs e)
        {
           
            if (f50000.Text == "")
            {
                f50000.Text = "0";
            }
            if (f20000.Text == "")
            {
                f20000.Text = "0";
            }
            if (f10000.Text == "")
            {
                f10000.Text = "0";
            }
            if (f05000.Text == "")
            {
                f05000.Text = "0";
            }
            if (f02000.Text == "")
            {
                f02000.Text = "0";
            }
            if (f01000.Text == "")
            {
                f01000.Text = "0";
            }
            if (f00500.Text == "")
            {
                f00500.Text = "0";
            }
            if (f00200.Text == "")
            {
                f00200.Text = "0";
            }
            if (f00100.Text == "")
            {
                f00100.Text = "0";
            }
            if (f00050.Text == "")
            {
                f00050.Text = "0";
            }
            if (f00020.Text == "")
            {
                f00020.Text = "0";
            }
            if (f00010.Text == "")
            {
                f00010.Text = "0";
            }
            if (f00005.Text == "")
            {
                f00005.Text = "0";
            }
            if (f00002.Text == "")
            {
                f00002.Text = "0";
            }
            if (f00001.Text == "")
            {
                f00001.Text = "0";
            }
            CalcularEfectivo();
        }
        async void calculo()
        {
            // This is a weighted sum of the counts. For example, 2 in f50000 and 3 in f00050 give
            // 2*500 + 3*0.50 = 1001.5.
            efectivo = double.Parse(f50000.Text) * 500 + double.Parse(f20000.Text) * 200 + double.Parse(f10000.Text) * 100 + double.Parse(f05000.Text) * 50 + double.Parse(f02000.Text)* 20 + double.Parse(f01000.Text) * 10 + double.Parse(f00500.Text)* 5 + double.Parse(f00200.Text) * 2 + double.Parse(f00100.Text) * 1 + double.Parse(f00050.Text) * 0.50 + double.Parse(f00020.Text) * 0.20 + double.Parse(f00010.Text) * 0.10 + double.Parse(f00005.Text)* 0.05 + double.Parse(f00002.Text) * 0.02 + double.Parse(f00001.Text) * 0.01;
            EFE.Text = efectivo.ToString();

            // The fifteen counts are joined with '#', from the largest weight down, and stored in
            // the opening row's Concepto by Cierre2.
            billetescierre = f50000.Text+"#"+ f20000.Text + "#" + f10000.Text + "#" + f05000.Text + "#" + f02000.Text + "#" + f01000.Text + "#" + f00500.Text + "#" + f00200.Text + "#" + f00100.Text + "#" + f00050.Text + "#" + f00020.Text + "#" + f00010.Text + "#" + f00005.Text + "#" + f00002.Text + "#" + f00001.Text;

        }
        
    }
}
