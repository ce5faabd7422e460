using System;
using Xamarin.Forms;

namespace AlmeBex.Views
{
    public partial class Caja
    {
        private async void CalcularEfectivo()
        {
            // Every field must hold a number, so an empty or non-numeric field throws and the
            // empty catch leaves the totals, the summary and Cierre as they were.
            try
            {
                // Each count is multiplied by the face value its summary label shows. For example,
                // "3" in f02000 gives 3 * 20 = 60.
                double billetesde50c = double.Parse(f50000.Text) * 500;
                double billetesde20c = double.Parse(f20000.Text) * 200;
                double billetesde10c = double.Parse(f10000.Text) * 100;
                double billetesde5c = double.Parse(f05000.Text) * 50;
                double billetesde2c = double.Parse(f02000.Text) * 20;
                double billetesde1c = double.Parse(f01000.Text) * 10;
                double monedasDe0_5c = double.Parse(f00500.Text) * 5;
                double monedasDe0_2c = double.Parse(f00200.Text) * 2;
                double monedasDe0_1c = double.Parse(f00100.Text) * 1;
                double monedasDe0_05c = double.Parse(f00050.Text) * 0.50;
                double monedasDe0_02c = double.Parse(f00020.Text) * 0.20;
                double monedasDe0_01c = double.Parse(f00010.Text) * 0.10;
                double monedasDe0_005c = double.Parse(f00005.Text) * 0.05;
                double monedasDe0_002c = double.Parse(f00002.Text) * 0.02;
                double monedasDe0_001c = double.Parse(f00001.Text) * 0.01;
                // Closing is enabled only after all fifteen fields have parsed, so a failed count
                // never enables it.
                Cierre.IsEnabled = true;
                // The summary runs from the highest value to the lowest and skips zero counts.
                // Counts of 500 x 2 and 1 x 4 give "500(2) 1(4) ". The first assignment resets the
                // text, so keep it as "=" and the rest as "+=".
                billetescierre = billetesde50c == 0 ? "" : "500(" + f50000.Text + ") ";
                billetescierre += billetesde20c == 0 ? "" : "200(" + f20000.Text + ") ";
                billetescierre += billetesde10c == 0 ? "" : "100(" + f10000.Text + ") ";
                billetescierre += billetesde5c == 0 ? "" : "50(" + f05000.Text + ") ";
                billetescierre += billetesde2c == 0 ? "" : "20(" + f02000.Text + ") ";
                billetescierre += billetesde1c == 0 ? "" : "10(" + f01000.Text + ") ";
                billetescierre += monedasDe0_5c == 0 ? "" : "5(" + f00500.Text + ") ";
                billetescierre += monedasDe0_2c == 0 ? "" : "2(" + f00200.Text + ") ";
                billetescierre += monedasDe0_1c == 0 ? "" : "1(" + f00100.Text + ") ";
                // Sub-unit labels use a comma decimal separator, whatever the device culture.
                billetescierre += monedasDe0_05c == 0 ? "" : "0,50(" + f00050.Text + ") ";
                billetescierre += monedasDe0_02c == 0 ? "" : "0,20(" + f00020.Text + ") ";
                billetescierre += monedasDe0_01c == 0 ? "" : "0,10(" + f00010.Text + ") ";
                billetescierre += monedasDe0_005c == 0 ? "" : "0,05(" + f00005.Text + ") ";
                billetescierre += monedasDe0_002c == 0 ? "" : "0,02(" + f00002.Text + ") ";
                billetescierre += monedasDe0_001c == 0 ? "" : "0,01(" + f00001.Text + ") ";
                // The same total is shown in both labels. Convert.ToString uses the current
                // culture and default double formatting.
                efectivo = billetesde50c + billetesde20c + billetesde10c + billetesde5c + billetesde2c + billetesde1c + monedasDe0_5c + monedasDe0_2c + monedasDe0_1c + monedasDe0_05c + monedasDe0_02c + monedasDe0_01c + monedasDe0_005c + monedasDe0_002c + monedasDe0_001c;
                cuenta.Text = Convert.ToString(efectivo);
                EFE.Text = Convert.ToString(efectivo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds one cell per till movement, bound by property name to Concepto, FacturaEsc and
        /// Importe on each item.
        /// </summary>
        private DataTemplate CrearPlantillaMovimientos()
        {
            return new DataTemplate(() =>
            {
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
                lblConcepto.SetBinding(Label.TextProperty, "Concepto");
                // The concept spans both star columns so it can be centred across the full width.
                Grid.SetColumnSpan(lblConcepto, 2);
                grid.Children.Add(lblConcepto);

                var lblFactura = new Label
                {
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Start
                };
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

                // The template is a factory, so each cell gets its own grid and labels.
                return new ViewCell { View = grid };
            });
        }
    }
}
