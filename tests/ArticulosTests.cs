/*
 * Tests the article screens through scripted taps and typing: adding, searching, editing and
 * deleting, the checks that block a save, EANs and lots, and camera photos. Alta fills every field
 * a save needs, so each test can vary one field at a time, and Local reads the rows back to
 * confirm what the screen shows.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace AlmeBex.Tests
{
    public class ArticulosTests : Prueba
    {
        /// <summary>
        /// Prices 2 and 3 and the VAT type are filled as well, because an empty price blocks the
        /// save.
        /// </summary>
        void Alta(string codigo, string descripcion, string precio)
        {
            Orden("tap Añadir", "type codigoEntry " + codigo, "type descripcionEntry " + descripcion, "type precio1Entry " + precio,
                "type precio2Entry 1", "type precio3Entry 1", "type tivaEntry 1", "tap Guardar");
        }

        [Fact]
        public void AltaBusquedaEdicionYBorrado()
        {
            Arrancar();
            Orden("tap Articulos");
            Alta("A1", "Leche entera", "1,5");
            Alta("B2", "Pan de pueblo", "0,9");
            // Search ignores case on the description, and the row shows description, code and
            // price 1.
            Assert.Contains("1. Leche entera | A1 | 1,5", Orden("type objbusqueda lech"));
            // Pantalla is cut at the last search so that earlier output listing Pan de pueblo does
            // not count.
            Assert.DoesNotContain("Pan de pueblo", Pantalla.Substring(Pantalla.LastIndexOf("> type objbusqueda")));

            // Clearing the search brings both articles back, and A1 comes first.
            Orden("type objbusqueda", "pick listView 1");
            Orden("type descripcionEntry Hogaza", "type precio1Entry 1,2", "tap Guardar");
            var articulo = Local<Articulo>("select * from Articulo where Codigo='A1'").Single();
            Assert.Equal(("Hogaza", 1.2), (articulo.Descripcion, articulo.P_V_1));

            // Deleting asks for confirmation, naming the code.
            Assert.Contains("** Aviso: Atencion: Eliminar articulo A1", Orden("pick listView 1", "tap Eliminar"));
            Orden("answer Aceptar");
            Assert.Equal(new[] { "B2" }, Local<Articulo>("select * from Articulo").Select(a => a.Codigo));
        }

        [Fact]
        public void SinCodigoNoGuardaNada()
        {
            Arrancar();
            Orden("tap Articulos", "tap Añadir", "type descripcionEntry Leche", "tap Guardar");
            Assert.Empty(Local<Articulo>("select * from Articulo"));
        }

        [Fact]
        public void PrecioNoNumericoAvisaYNoGuarda()
        {
            Arrancar();
            // A price that is not a number warns and saves nothing.
            var aviso = Orden("tap Articulos", "tap Añadir", "type codigoEntry A1", "type descripcionEntry Leche", "type precio1Entry uno", "tap Guardar");
            Assert.Contains("** Aviso: Atencion: No se ha guardado", aviso);
            Assert.Empty(Local<Articulo>("select * from Articulo"));
            // The form keeps its values after the warning, so fixing the prices is enough to save
            // A1.
            Orden("answer ACEPTAR", "type precio1Entry 1,5", "type precio2Entry 1", "type precio3Entry 1", "type tivaEntry 1", "tap Guardar");
            // Emptying price 2 on an existing article also warns, and the stored 1,0 stays.
            Assert.Contains("** Aviso: Atencion: No se ha guardado", Orden("pick listView 1", "type precio2Entry", "tap Guardar"));
            Assert.Equal(1.0, Local<Articulo>("select * from Articulo").Single().P_V_2);
        }

        [Fact]
        public void EanYSuDuplicadoYLotes()
        {
            Arrancar();
            Orden("tap Articulos");
            Alta("A1", "Leche entera", "1,5");
            Alta("B2", "Pan", "0,9");
            Orden("pick listView 1");
            // + Ean adds the typed code to the article with Ean_Envio W.
            Assert.Contains("1. 8400000000017", Orden("type EanEntry 8400000000017", "tap + Ean"));
            Assert.Equal("W", Local<Artimascodi>("select * from Artimascodi").Single().Ean_Envio);
            // + Lotes adds the same field's text as a lot, and picking a lot offers to delete it.
            Assert.Contains("1. L-2026", Orden("type EanEntry L-2026", "tap + Lotes"));
            Assert.Contains("** Aviso: Atencion: Eliminar LOTE", Orden("pick listView2 1"));
            Assert.Contains("listView2: (vacía)", Orden("answer Aceptar"));
            Assert.Empty(Local<ArtiLotes>("select * from ArtiLotes"));

            // The same EAN typed on B2 is refused with a toast naming the article that has it, and
            // it stays with A1.
            Orden("back", "pick listView 2", "type EanEntry 8400000000017", "tap + Ean");
            Assert.Contains("[Toast] Ean existente : Codigo A1 Descripcion Leche entera", Pantalla);
            Assert.Equal("A1", Local<Artimascodi>("select * from Artimascodi").Single().Ean_Codigo);
        }

        [Fact]
        public void FotoDeLaCamaraYCapturaCancelada()
        {
            Arrancar();
            Orden("tap Articulos");
            Alta("A1", "Leche", "1,5");
            // This first capture happens before the test sets PHONE_CAMERA, and it returns to the
            // article form with no photo stored.
            Assert.Contains("==== Articulo ====", Orden("pick listView 1", "tap Fotos"));
            Assert.Empty(Local<FotoArticulos>("select * from FotoArticulos"));

            var foto = Path.Combine(carpeta, "foto.jpg");
            Directory.CreateDirectory(carpeta);
            // imagensql must hold these four bytes as base64, and imgruta must point to a file
            // that exists.
            File.WriteAllBytes(foto, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            Environment.SetEnvironmentVariable("PHONE_CAMERA", foto);
            Orden("tap Fotos");
            var guardada = Local<FotoArticulos>("select * from FotoArticulos").Single();
            Assert.Equal("A1", guardada.codigo);
            Assert.Equal("/9j/2Q==", guardada.imagensql);
            Assert.True(File.Exists(guardada.imgruta));
            // The article list then shows that file path.
            Assert.Contains("1. Leche | A1 | 1,5 | Imagen: " + guardada.imgruta, Orden("back"));
        }
    }
}
