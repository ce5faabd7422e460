/*
 * Drives the delivery-note screens end to end: each test seeds a customer and an article by
 * script, starts a note with NuevaNota and adds lines with Linea, then checks both the screen text
 * that Orden returns and the rows that Local reads back. Preparar must run first, because
 * NuevaNota and Linea pick the first customer and the first article from the lists it fills. The
 * first note of a test gets number 170000, which the Nota property reloads, and later notes count
 * up from there.
 */
using System;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace AlmeBex.Tests
{
    public class AlbaranesTests : Prueba
    {
        /// <summary>Settings from the office; a customer with tariff 2, surcharge VAT and 5% discount; an article with an EAN and a lot.</summary>
        void Preparar(bool tpv = false)
        {
            Configurar(agente: 7, tpv: tpv);
            // Tariff 2 is why the article list and new lines show 1,4, the precio2 value, rather
            // than precio1's 1,5.
            Orden("tap Solreza", "tap Clientes", "tap Añadir", "type razon_socialEntry Bar Muñoz", "type localidadEntry Jaen",
                "type emailEntry cliente@bar.es", "type tipo_ivaEntry 2", "type tarifaEntry 2", "type descuentoEntry 5", "tap Guardar");
            // The pick reopens the article just saved so the EAN and the lot L-1 attach to it;
            // both go through the same EanEntry field, and the button pressed decides which list
            // each joins.
            Orden("tap Articulos", "tap Añadir", "type codigoEntry A1", "type descripcionEntry Leche entera", "type precio1Entry 1,5",
                "type precio2Entry 1,4", "type precio3Entry 1,3", "type tivaEntry 2", "tap Guardar",
                "pick listView 1", "type EanEntry 8400000000017", "tap + Ean", "type EanEntry L-1", "tap + Lotes", "back");
        }

        /// <summary>
        /// Opens the first customer in the pick list as a new note and returns that screen; after
        /// Preparar this is Bar Muñoz.
        /// </summary>
        string NuevaNota()
        {
            return Orden("tap Albaranes", "tap Añadir", "pick listView 1");
        }

        /// <summary>
        /// Adds one line of the first article with the given quantity, keeping the form's price and
        /// discount and choosing no lot, and returns the note screen after saving.
        /// </summary>
        string Linea(string cantidad)
        {
            return Orden("tap Articulo", "pick listView 1", "type cantidadEntry " + cantidad, "tap Guardar");
        }

        /// <summary>
        /// Reloads note 170000 on every read, so each use sees its total and payments as they stand
        /// at that moment.
        /// </summary>
        Documento Nota => Local<Documento>("select * from Documento where ID=170000").Single();

        [Fact]
        public void NuevoAlbaranBuscarYAbrir()
        {
            Preparar();
            var nota = NuevaNota();
            // Customer name and town are printed together with no separator.
            Assert.Contains("Bar MuñozJaen", nota);
            Assert.Contains("170000", nota);
            Assert.Contains(DateTime.Now.ToString("dd/MM/yyyy"), nota);
            Linea("2");
            // Leaving a note and adding another gives the next number, 170001.
            Assert.Contains("170001", Orden("back", "tap Añadir", "pick listView 1"));
            var lista = Orden("back");
            Assert.Contains("1. 170001", lista);
            Assert.Contains("2. 170000 | " + DateTime.Now.ToString("dd/MM/yyyy"), lista);
            // 2,96 is 2 × 1,4 = 2,8 less 5% = 2,66, plus 10% VAT (0,266) and 1,4% surcharge
            // (0,03724), giving 2,96324.
            Assert.Contains("| Bar Muñoz | Imagen: br.png | Pendiente |  2,96 €", lista);

            // Search matches the note number and, ignoring case, the customer name: muñ finds both
            // notes of Bar Muñoz.
            Assert.Contains("listView: 1 filas", Orden("type objbusqueda 170001"));
            Assert.Contains("listView: 2 filas", Orden("type objbusqueda muñ"));
            Assert.Contains("listView: (vacía)", Orden("type objbusqueda Pepe"));
            var abierta = Orden("type objbusqueda 170000", "pick listView 1");
            Assert.Contains("Leche entera", abierta);
            // Line breaks become spaces so the TOTAL label and its amount match as one string.
            Assert.Contains("TOTAL  2,96", abierta.Replace("\n", "  "));
        }

        [Fact]
        public void LineaConTarifaIvaRecargoDescuentoUltimasVentasYLote()
        {
            Preparar();
            NuevaNota();
            var articulos = Orden("tap Articulo");
            Assert.Contains("1. Leche entera | 10 | 1,4", articulos);
            Assert.Contains("listView: (vacía)", Orden("type objbusqueda pan"));
            Assert.Contains("1. Leche entera", Orden("type objbusqueda LEC"));

            // Opening the article fills the line form with the tariff-2 price, the customer's 5
            // discount and L-1 as the only lot on offer.
            var linea = Orden("pick listView 1");
            Assert.Contains("precio1Entry: [1,4]", linea);
            Assert.Contains("Dtoentry: [5]", linea);
            Assert.Contains("SelLot (Lotes): 1. L-1", linea);
            var nota = Orden("type cantidadEntry 2", "pick SelLot 1", "tap Guardar");
            // The line reads quantity X price (discount), and 2 × 1,4 × 0,95 = 2,66 before taxes;
            // only the note total adds VAT and surcharge.
            Assert.Contains("1. 2.0X1.4 (5.0) Leche enteraLote:(L-1) |  2,66 €", nota);
            Assert.Contains("TOTAL  2,96", nota.Replace("\n", "  "));
            var guardada = Local<LineasDoc>("select * from LineasDoc").Single();
            // VAT 10 and surcharge 1,4 are stored on the line itself.
            Assert.Equal((2.0, 1.4, 5.0, 10.0, 1.4), (guardada.Cantidad, guardada.Precio, guardada.Descuento, guardada.iva, guardada.rec));
            Assert.Equal(2.96324, Nota.Total, 5);

            // Choosing the article again lists its last sales: the date, quantity 2, price 1,4 and
            // discount 5.
            var otra = Orden("tap Articulo", "pick listView 1");
            Assert.Contains("1. " + DateTime.Now.ToString("dd/MM/yyyy"), otra);
            Assert.Contains("  2  1,4  5", otra);
        }

        [Fact]
        public void ModoTpvCantidadEanYCodigoInexistente()
        {
            Preparar(tpv: true);
            NuevaNota();
            // In TPV mode the form has no Guardar button and the quantity starts at 1, so lines
            // are saved by entering a code.
            var tpv = Orden("tap Articulo", "tap Modo TPV");
            Assert.DoesNotContain("[Guardar]", tpv);
            Assert.Contains("cantidadEntry: [1]", tpv);
            // Entering 3 in the code field sets the quantity instead of looking up an article.
            Assert.Contains("cantidadEntry: [3]", Orden("type codigoEntry 3", "enter codigoEntry"));
            // The EAN adds the line with quantity 3, then clears the code and puts the quantity
            // back to 1.
            var guardada = Orden("type codigoEntry 8400000000017", "enter codigoEntry");
            Assert.Contains("codigoEntry: []", guardada);
            Assert.Contains("cantidadEntry: [1]", guardada);
            // An unknown code only shows a marker in the description; the single saved row below
            // proves no line was added.
            Assert.Contains("descripcionEntry: [*** COD INEXISTENTE ***]", Orden("type codigoEntry 999", "enter codigoEntry"));

            var linea = Local<LineasDoc>("select * from LineasDoc").Single();
            Assert.Equal(("A1", 3.0, 1.4, 5.0), (linea.IDArticulo, linea.Cantidad, linea.Precio, linea.Descuento));
            // 3 × 1,4 × 0,95 = 3,99.
            Assert.Contains("1. 3.0X1.4 (5.0) Leche entera |  3,99 €", Orden("back"));
        }

        [Fact]
        public void EliminarLineaBajaElTotal()
        {
            Preparar();
            NuevaNota();
            Linea("2");
            // Deleting asks first, and Cancelar keeps the line.
            Assert.Contains("** Aviso: Atencion: Eliminar linea albaran", Orden("pick listView 1", "tap Eliminar"));
            Orden("answer Cancelar");
            Assert.Single(Local<LineasDoc>("select * from LineasDoc"));
            // Aceptar deletes it and the stored note total drops back to 0.
            var nota = Orden("tap Eliminar", "answer Aceptar");
            Assert.Contains("listView: (vacía)", nota);
            Assert.Empty(Local<LineasDoc>("select * from LineasDoc"));
            Assert.Equal(0, Nota.Total, 5);
        }

        [Fact]
        public void CobroEnEfectivoYTarjeta()
        {
            Preparar();
            NuevaNota();
            Linea("2");
            // The amount field starts at the pending total.
            Assert.Contains("Importe: [2,96]", Orden("tap Cobro"));
            // Paying in cash with the amount cleared records nothing.
            Orden("type Importe", "tap Efectivo");
            Assert.Empty(Local<Caja>("select * from Caja"));

            // Paying 2 in cash leaves 2,96 − 2 = 0,96 pending.
            var nota = Orden("tap Cobro", "type Importe 2", "tap Efectivo");
            Assert.Contains("Pte.  0,96", nota.Replace("\n", "  "));
            Assert.Equal(2, Nota.Pagado);
            // Card with the amount left untouched pays the remaining 0,96324, so Pagado reaches
            // the full 2,96324.
            Orden("tap Cobro", "tap Tarjeta");
            var cobros = Local<Caja>("select * from Caja order by ID");
            // Cash rows get Tipo 1 and card rows Tipo 2, and both are linked to the note.
            Assert.Equal(new[] { 1, 2 }, cobros.Select(c => c.Tipo));
            Assert.All(cobros, c => Assert.Equal(170000, c.IDDocumento));
            Assert.Equal(2.96324, Nota.Pagado, 5);
            // Pantalla is cut at the last TOTAL so that only the latest totals are read.
            Assert.Contains("Pte.  0,00", Pantalla.Substring(Pantalla.LastIndexOf("TOTAL")).Replace("\n", "  "));
        }

        [Fact]
        public void FirmaPdfBloqueoYEmail()
        {
            Preparar();
            NuevaNota();
            Linea("2");
            var firma = Orden("tap Firmar");
            // The pad's caption names the customer and the note.
            Assert.Contains("ObjFirma: firma de Bar MuñozJaen / Albaran 170000", firma);
            // Three points drawn and Aceptar save the signature and bring up Enviar Email; the
            // Replace also accepts the label when it is printed as Email ).
            Assert.Contains("(Enviar Email)", Orden("draw ObjFirma 10,10 60,40 120,15", "tap Aceptar").Replace("Email )", "Email)"));

            var nota = Nota;
            // Signing sets Envio to W and Cierre to -1, and stores the PDF as base64 in
            // DocFirmado.
            Assert.Equal(("W", -1), (nota.Envio, nota.Cierre));
            var pdf = Convert.FromBase64String(nota.DocFirmado);
            string texto;
            // PdfPig reads the text of every page; Iva 0,27 and Rec 0,04 are 0,266 and 0,03724
            // rounded.
            using (var documento = PdfDocument.Open(pdf))
                texto = string.Join(" ", documento.GetPages().Select(p => p.Text));
            foreach (var parte in new[] { "Distribuciones Sol SL", "Bar Muñoz", "Albaran 170000", "Leche entera", "Suma 2,66", "Iva 0,27", "Rec 0,04", "Total 2,96" })
                Assert.Contains(parte, texto);

            Orden("tap Enviar Email");
            // Exactly one .eml is expected under carpeta/data/outbox; it must go to the customer
            // and to a second address, and carry the PDF named after the note.
            var correo = File.ReadAllText(Directory.GetFiles(Path.Combine(carpeta, "data", "outbox"), "*.eml").Single());
            Assert.Contains("cliente@bar.es", correo);
            Assert.Contains("oficina@solreza.es", correo);
            Assert.Contains("170000.pdf", correo);

            // Reopened from the list, a signed note greys out its Cliente and Articulo entries and
            // Firmar, while VER PDF still offers Enviar Email.
            var bloqueada = Orden("back", "back", "pick listView 1");
            Assert.Contains("Menú: [Cliente (desactivado)]  [Articulo (desactivado)]", bloqueada);
            Assert.Contains("(Firmar) desactivado", bloqueada);
            Assert.Contains("(Enviar Email", Orden("tap VER PDF"));
        }

        [Fact]
        public void SolrezaListaLosClientesCercanosYEmpiezaUnaNota()
        {
            // Guardar on the customer form below stores this position.
            Environment.SetEnvironmentVariable("PHONE_GPS", "37.7796,-3.7849");
            Preparar();
            Orden("tap Clientes", "pick listView 1", "tap Guardar");
            NuevaNota();
            Linea("2");
            Orden("back");

            // The Solreza tab lists the customers near the phone.
            Assert.Contains("1. Bar Muñoz |   | Jaen", Orden("tap Solreza"));
            // Moving several degrees away and refreshing empties the list; moving back restores it
            // for the steps that follow.
            Environment.SetEnvironmentVariable("PHONE_GPS", "40.4168,-3.7038");
            Assert.Contains("listView: (vacía)", Orden("tap REFRESCAR"));
            Environment.SetEnvironmentVariable("PHONE_GPS", "37.7796,-3.7849");
            Orden("tap REFRESCAR");

            // Picking the customer from Solreza starts a new, empty note 170001 instead of
            // reopening 170000.
            Orden("tap Albaranes", "pick listView 1", "tap Solreza");
            var nueva = Orden("pick listView 1");
            Assert.Contains("170001", nueva);
            Assert.Contains("Bar MuñozJaen", nueva);
            Assert.Contains("TOTAL  0,00", nueva.Replace("\n", "  "));
            Assert.Equal(2, Local<Documento>("select * from Documento").Count);

            Assert.Contains("==== Caja ====", Orden("back", "tap CAJA"));
            Assert.Contains("==== Trafico ====", Orden("back", "tap TRAFICO"));
        }

        [Fact]
        public void TraficoListaLasNotasYGuardaElViaje()
        {
            Preparar();
            NuevaNota();
            Linea("1");
            var trafico = Orden("back", "tap Solreza", "tap TRAFICO");
            Assert.Contains("lvOffers: 1 filas", trafico);
            Assert.Contains("1. 1", trafico);
            // Each Alta saves a trip and returns to the Trafico list, even the second one with no
            // date typed.
            Orden("tap Alta", "date FechaEntry 2026-12-20", "type MatriculaEntry 1234ABC", "tap Guardar");
            Assert.Contains("==== Trafico ====", Orden("tap Alta", "type MatriculaEntry 5678DEF", "tap Guardar"));
            // Trips are numbered 1, 2 in the order they are saved.
            var viajes = Local<Trafico>("select * from Trafico order by ID");
            Assert.Equal(new[] { 1, 2 }, viajes.Select(v => v.ID));
            Assert.Equal((new DateTime(2026, 12, 20), "1234ABC"), (viajes[0].Fecha, viajes[0].Matricula));
        }
    }
}
