/*
 * Tests the cash screen: totals by movement type, refills and payments, the count of coins and
 * notes, closing a period and collecting outstanding documents. Movimiento and direct saves
 * through App.Database seed rows without using the screens, and Linea picks one labelled figure
 * out of the screen text. By the asserts, Caja.Tipo 1 is cash sales, 2 card, 3 refill (also the
 * opening and a surplus), 4 document collection, 5 payment and 9 the closing row.
 */
using System;
using System.Linq;
using Xunit;

namespace AlmeBex.Tests
{
    public class CajaTests : Prueba
    {
        /// <summary>
        /// Saves a movement dated now straight to the database.
        /// </summary>
        static void Movimiento(int tipo, double importe, string concepto)
        {
            App.Database.SaveCajaAsync(new Caja { Fecha = DateTime.Now, Tipo = tipo, Importe = importe, Concepto = concepto }).Wait();
        }

        static string Linea(string pantalla, string etiqueta)
        {
            // The two spaces stop a label from matching a longer one that begins the same way;
            // First throws when no line matches.
            return pantalla.Split('\n').First(l => l.StartsWith(etiqueta + "  ")).Trim();
        }

        [Fact]
        public void ResumenReposicionPagoYDetalle()
        {
            Arrancar();
            // Ventas comes from the document's 12,5 total, not from the Caja rows.
            App.Database.SaveDocumentoAsync(new Documento { ID = 170000, Total = 12.5 }).Wait();
            Movimiento(1, 10, "Cobro albaran efectivo");
            Movimiento(2, 2.5, "Cobro albaran tarjeta");
            Movimiento(4, 20, "Cobro Efec (2001) Bar");
            var caja = Orden("tap CAJA");
            // Efectivo is 10 in cash + 20 from documents = 30; the 2,5 by card is left out.
            Assert.Equal(("Ventas  12,5", "Contado  10", "Tarjeta  2,5", "Cobro documentos  20", "Efectivo  30"),
                (Linea(caja, "Ventas"), Linea(caja, "Contado"), Linea(caja, "Tarjeta"), Linea(caja, "Cobro documentos"), Linea(caja, "Efectivo")));
            Assert.DoesNotContain("listView", caja);

            Assert.Contains("REPOSICION", Orden("tap Reposicion"));
            caja = Orden("type concepto Cambio", "type Importe 50", "tap Guardar");
            // A refill of 50 raises Efectivo to 80.
            Assert.Equal(("Reposicion  50", "Efectivo  80"), (Linea(caja, "Reposicion"), Linea(caja, "Efectivo")));
            caja = Orden("tap Pago", "type concepto Gasoil", "type Importe 30,5", "tap Guardar");
            // A payment of 30,5 lowers it to 49,5.
            Assert.Equal(("Pagos  30,5", "Efectivo  49,5"), (Linea(caja, "Pagos"), Linea(caja, "Efectivo")));
            Assert.Equal(new[] { 3, 5 }, Local<Caja>("select * from Caja where Tipo>=3 and Tipo<>4 order by ID").Select(c => c.Tipo));

            var detalle = Orden("tap Detalle");
            // Detalle lists all five rows, each with concept, kind and amount.
            Assert.Contains("listView: 5 filas", detalle);
            Assert.Contains("Cambio | Reposicion | 50", detalle);
            Assert.Contains("Gasoil | Pagos      | 30,5", detalle);
        }

        [Fact]
        public void ArqueoPorMonedasYBilletes()
        {
            Arrancar();
            var caja = Orden("tap CAJA");
            // Cierre stays off until a valid count is typed, and x is not one.
            Assert.Contains("(Cierre) desactivado", caja);
            Assert.Contains("(Cierre) desactivado", Orden("type f05000 x"));
            // Two of 50 plus three taps of +0,50 count 100 + 1,5 = 101,5.
            caja = Orden("type f05000 2", "tap +0,50", "tap +0,50", "tap +0,50");
            Assert.Equal("Cuenta  101,5", Linea(caja, "Cuenta"));
            Assert.Equal("Total arqueo  101,5", Linea(caja, "Total arqueo"));
            Assert.Contains("(Cierre)\n", caja);
        }

        [Fact]
        public void CierreCuadraLaDiferenciaYAbreElSiguientePeriodo()
        {
            Arrancar();
            App.Database.SaveDocumentoAsync(new Documento { ID = 170000, Total = 12.5 }).Wait();
            // With a 100 refill and no cash sales the drawer should hold 100, so a count of 101,5
            // is 1,5 over.
            Movimiento(3, 100, "Fondo");
            Orden("tap CAJA", "type f05000 2", "tap +0,50", "tap +0,50", "tap +0,50");
            Assert.Contains("** Aviso: Caja: Cierre completado", Orden("tap Cierre"));
            Orden("answer ACEPTAR");

            var filas = Local<Caja>("select * from Caja order by ID");
            // Closing adds the 1,5 surplus as Tipo 3, a Tipo 9 closing row and a Tipo 3 opening of
            // the counted 101,5; the first three rows get period 1 in Cierre, and the opening
            // keeps 0 for the new period.
            Assert.Equal(new[] { 3, 3, 9, 3 }, filas.Select(c => c.Tipo));
            Assert.Equal(1.5, filas[1].Importe, 5);
            Assert.Equal(new[] { 1, 1, 1, 0 }, filas.Select(c => c.Cierre));
            Assert.Equal(101.5, filas[3].Importe, 5);
            // The opening's concept lists each counted value with its quantity in brackets.
            Assert.StartsWith("Apertura ", filas[3].Concepto);
            Assert.EndsWith("50(2) 0,50(3) ", filas[3].Concepto);
            // The document sold in the period is stamped with period 1 as well.
            Assert.Equal(1, Local<Documento>("select * from Documento").Single().Cierre);

            var nueva = Orden("back", "tap CAJA");
            // The new period starts with no sales and with the opening as its only refill.
            Assert.Equal(("Ventas  0", "Reposicion  101,5"), (Linea(nueva, "Ventas"), Linea(nueva, "Reposicion")));
            Assert.StartsWith("Ultimo cierre  cierre caja ", Linea(nueva, "Ultimo cierre"));

            // Against the 101,5 opening, this count ends 1,5 short, which is saved as a Tipo 5
            // payment in period 2.
            Orden("type f02000 5", "tap Cierre", "answer ACEPTAR");
            var segundo = Local<Caja>("select * from Caja where Cierre=2 order by ID");
            Assert.Equal(new[] { 3, 5, 9 }, segundo.Select(c => c.Tipo));
            Assert.Equal(1.5, segundo[1].Importe, 5);
        }

        [Fact]
        public void DocumentosBuscarYCobrarEnEfectivo()
        {
            Arrancar();
            // 2001 is part paid, 20 of 100, and 2002 is unpaid.
            App.Database.SaveDocCobEscAsync(new DocCobEsc { Numero = "2001", Fecha = new DateTime(2026, 12, 1), NomCli = "Bar Manolo", ImporteT = 100, ImpCobrado = 20 }).Wait();
            App.Database.SaveDocCobEscAsync(new DocCobEsc { Numero = "2002", Fecha = new DateTime(2026, 12, 2), NomCli = "Ferreteria Lopez", ImporteT = 50 }).Wait();
            var lista = Orden("tap CAJA", "tap Documentos");
            Assert.Contains("listView: 2 filas", lista);
            // Each row shows name, number, total and collected amount, then the date month first
            // with a two-digit year.
            Assert.Contains("1. Bar Manolo | 2001 | 100 | 20 | 12/01/26", lista);
            // Search matches the customer name ignoring case, and the document number.
            Assert.Contains("1. Ferreteria Lopez", Orden("type objbusqueda lopez"));
            Assert.Contains("1. Bar Manolo", Orden("type objbusqueda 2001"));

            var cobro = Orden("pick listView 1");
            // The form shows 100 − 20 = 80 pending.
            Assert.Contains("Bar Manolo\nImporte\n100\nCobrado\n20\nPendiente\n80\n", cobro);
            // An amount that is not a number warns and stores nothing.
            Assert.Contains("** Aviso: Cobro: No se ha cobrado", Orden("type Cobrar abc", "tap Efectivo"));
            Orden("answer ACEPTAR");
            Assert.Empty(Local<Caja>("select * from Caja"));
            // Collecting 30 in cash raises the collected amount to 50 and saves a Tipo 4 row
            // tagged with the document number.
            Assert.Contains("1. Bar Manolo | 2001 | 100 | 50", Orden("type Cobrar 30", "tap Efectivo"));
            var entrada = Local<Caja>("select * from Caja").Single();
            Assert.Equal((4, 30.0, "2001"), (entrada.Tipo, entrada.Importe, entrada.FacturaEsc));
            // Reopened, the document shows the 30 as collected but not yet closed.
            Assert.Contains("Cobrado sin cerrar\n30\n", Orden("pick listView 1"));
            Assert.Equal("Cobro documentos  30", Linea(Orden("back", "back"), "Cobro documentos"));
        }
    }
}
