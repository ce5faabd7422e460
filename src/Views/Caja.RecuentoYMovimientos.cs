/*
 * Totals a cash count and builds the row layout for a list of movements on the Caja page.
 * CalcularEfectivo reads fifteen count fields, one per note or coin value from 500 down to 0.01.
 * It stores the summed amount in efectivo and a text breakdown in billetescierre, then shows the
 * total in cuenta and EFE. CrearPlantillaMovimientos returns a DataTemplate whose cells bind to
 * each item's Concepto, FacturaEsc and Importe.
 */
using System;
using Xamarin.Forms;

namespace AlmeBex.Views
{
    public partial class Caja
    {
        /// <summary>
        /// Every field is parsed before any state changes. If one entry is empty or non-numeric,
        /// the parse throws into the empty catch, and Cierre, billetescierre, efectivo and both
        /// totals stay exactly as they were.
        /// </summary>
        private async void CalcularEfectivo()
        {
            try
            {
                // Each count is multiplied by the face value of its field. double.Parse follows
                // the current culture, so the accepted decimal and grouping separators depend on
                // device settings.
                double billetesde500 = double.Parse(f50000.Text) * 500;
                double billetesde200 = double.Parse(f20000.Text) * 200;
                double billetesde100 = double.Parse(f10000.Text) * 100;
                double billetesde50 = double.Parse(f05000.Text) * 50;
                double billetesde20 = double.Parse(f02000.Text) * 20;
                double billetesde10 = double.Parse(f01000.Text) * 10;
                double billetesde5 = double.Parse(f00500.Text) * 5;
                double monedasDe2 = double.Parse(f00200.Text) * 2;
                double monedasDe1 = double.Parse(f00100.Text) * 1;
                double monedasDe0_50 = double.Parse(f00050.Text) * 0.50;
                double monedasDe0_20 = double.Parse(f00020.Text) * 0.20;
                double monedasDe0_10 = double.Parse(f00010.Text) * 0.10;
                double monedasDe0_05 = double.Parse(f00005.Text) * 0.05;
                double monedasDe0_02 = double.Parse(f00002.Text) * 0.02;
                double monedasDe0_01 = double.Parse(f00001.Text) * 0.01;
                // Cierre is enabled only after all fifteen parses have succeeded.
                Cierre.IsEnabled = true;
                // The breakdown lists only values whose product is non-zero, in descending order,
                // each as value(count) followed by a space, with the count copied as typed. For
                // example, 3 in f05000 and 2 in f00050 give "50(3) 0,50(2) ". This first line uses
                // plain assignment, which discards any earlier breakdown.
                billetescierre = billetesde500 == 0 ? "" : "500(" + f50000.Text + ") ";
                billetescierre += billetesde200 == 0 ? "" : "200(" + f20000.Text + ") ";
                billetescierre += billetesde100 == 0 ? "" : "100(" + f10000.Text + ") ";
                billetescierre += billetesde50 == 0 ? "" : "50(" + f05000.Text + ") ";
                billetescierre += billetesde20 == 0 ? "" : "20(" + f02000.Text + ") ";
                billetescierre += billetesde10 == 0 ? "" : "10(" + f01000.Text + ") ";
                billetescierre += billetesde5 == 0 ? "" : "5(" + f00500.Text + ") ";
                billetescierre += monedasDe2 == 0 ? "" : "2(" + f00200.Text + ") ";
                billetescierre += monedasDe1 == 0 ? "" : "1(" + f00100.Text + ") ";
                billetescierre += monedasDe0_50 == 0 ? "" : "0,50(" + f00050.Text + ") ";
                billetescierre += monedasDe0_20 == 0 ? "" : "0,20(" + f00020.Text + ") ";
                billetescierre += monedasDe0_10 == 0 ? "" : "0,10(" + f00010.Text + ") ";
                billetescierre += monedasDe0_05 == 0 ? "" : "0,05(" + f00005.Text + ") ";
                billetescierre += monedasDe0_02 == 0 ? "" : "0,02(" + f00002.Text + ") ";
                billetescierre += monedasDe0_01 == 0 ? "" : "0,01(" + f00001.Text + ") ";
                // Continuing the example, 150 + 1 gives efectivo 151, and Convert.ToString formats
                // it with the current culture.
                efectivo = billetesde500 + billetesde200 + billetesde100 + billetesde50 + billetesde20 + billetesde10 + billetesde5 + monedasDe2 + monedasDe1 + monedasDe0_50 + monedasDe0_20 + monedasDe0_10 + monedasDe0_05 + monedasDe0_02 + monedasDe0_01;
                cuenta.Text = Convert.ToString(efectivo);
                EFE.Text = Convert.ToString(efectivo);
            }
            catch
            {
            }
        }

        private DataTemplate CrearPlantillaMovimientos()
        {
            // The factory runs once for each cell created, so every item gets its own grid and
            // labels.
            return new DataTemplate(() =>
            {
                // The two star columns split the cell width equally.
                var grid = new Grid { Padding = new Thickness(10) };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var lblConcepto = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold
                };
                // The binding path is resolved against each item's binding context, and spanning
                // both columns centres the concept across the full width.
                lblConcepto.SetBinding(Label.TextProperty, "Concepto");
                Grid.SetColumnSpan(lblConcepto, 2);
                grid.Children.Add(lblConcepto);

                var lblFactura = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // FacturaEsc sits on the left and Importe on the right, both aligned to the bottom
                // of their cells.
                lblFactura.SetBinding(Label.TextProperty, "FacturaEsc");
                Grid.SetColumn(lblFactura, 0);
                grid.Children.Add(lblFactura);

                var lblImporte = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.End
                };
                lblImporte.SetBinding(Label.TextProperty, "Importe");
                Grid.SetColumn(lblImporte, 1);
                grid.Children.Add(lblImporte);

                return new ViewCell { View = grid };
            });
        }
    }
}
