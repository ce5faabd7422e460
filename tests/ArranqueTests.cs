/*
 * Checks the start screen, with six tabs and Solreza selected, and the Clientes tab with an empty
 * list, the Añadir menu and the search box.
 */
using Xunit;

namespace AlmeBex.Tests
{
    public class ArranqueTests : Prueba
    {
        [Fact]
        public void ArrancaConLasSeisPestanasYAbreClientes()
        {
            Arrancar();
            // The angle brackets mark the selected tab.
            Assert.Contains("Pestañas: <Solreza>  Albaranes  Clientes  Articulos  Sincronizar  Configuracion", Pantalla);
            var clientes = Orden("tap Clientes");
            Assert.Contains("==== Clientes ====", clientes);
            Assert.Contains("Menú: [Añadir]", clientes);
            Assert.Contains("objbusqueda: [] (buscar)", clientes);
            Assert.Contains("listView: (vacía)", clientes);
        }
    }
}
