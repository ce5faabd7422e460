/*
 * Shows one document line's code, description, quantity, discount and price with its discounted
 * total, and after a confirmed deletion removes the line, lowers the shared App.TotalAlb and saves
 * the parent document before going back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace AlmeBex.Views
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UlAlbLin : ContentPage
    {
        public int ide;
        public double impuestos;
               
        public UlAlbLin(int identi, String co, String de, double cant, double dto, double precio , double iva, double rec)
        {
            InitializeComponent();         
            codigoEntry.Text = co;
            descripcionEntry.Text = de;
            cantidadEntry.Text = Convert.ToString(cant);
            Dtoentry.Text = Convert.ToString(dto);
            precio1Entry.Text = Convert.ToString(precio);
            ide = identi;
            // Only this sum is kept, and deletion subtracts it as one amount from the running
            // total.
            impuestos = iva + rec;
           
            double subtotal = Double.Parse(cantidadEntry.Text) * Double.Parse(precio1Entry.Text);
            // The discount is a percentage, so quantity 2, price 10 and discount 5 give subtotal
            // 20 and total 20 - 1 = 19.
            double total = subtotal - ((subtotal * Double.Parse(Dtoentry.Text)) / 100);
            Total.Text = Convert.ToString(total);
           
        }
               
        async void Eliminartidoc(object sender, EventArgs e)
        {
            if (await DisplayAlert("Atencion", "Eliminar linea albaran " + Convert.ToString(ide), "Aceptar ", "Cancelar"))
            { 
               // The running total drops before the line is deleted from the database.
               App.TotalAlb = App.TotalAlb - Convert.ToDouble(Total.Text) - impuestos;
            }
            else
            {
                // Cancelling leaves the totals and database unchanged.
                return;
            }
            await App.Database.ElilindocAsync(new LineasDoc
            {
                ID = ide
            });
            Total.Text = "";
            // The document is rewritten from the App globals, carrying the reduced total and
            // Cierre 0.
            await App.Database.ActualizarDocumentoAsync(new Documento()         //actualizar fecha , cliente y total documento
            {
                Fecha = App.FechaAlb,
                IDCliente = App.GlCli,
                Total = App.TotalAlb,
                ID = App.GlDoc,
                Cierre = 0
            });
            Navigation.PopAsync();                                                     
        }
    }
}
