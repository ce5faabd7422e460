/*
 * Tests the customer screens: adding with defaults, number checks that block a save, live search,
 * editing with the phone's position, and deleting after a confirmation. Alta types only the
 * company name, which is all a save needs, and a form without that name saves nothing.
 */
using System;
using System.Linq;
using Xunit;

namespace AlmeBex.Tests
{
    public class ClientesTests : Prueba
    {
        void Alta(string razon)
        {
            Orden("tap Añadir", "type razon_socialEntry " + razon, "tap Guardar");
        }

        [Fact]
        public void AltaConValoresPorDefectoYCodigosLocalesNegativos()
        {
            Arrancar();
            Orden("tap Clientes");
            Alta("Bar Manolo");
            Orden("tap Añadir", "type razon_socialEntry Bar Pepe", "type tipo_ivaEntry 7", "type tarifaEntry 3", "tap Guardar");
            // Guardar on an empty form saves nothing, so two customers remain.
            var pantalla = Orden("tap Añadir", "tap Guardar");
            Assert.Contains("listView: 2 filas", pantalla);
            Assert.Contains("1. Bar Manolo", pantalla);
            var clientes = Local<Person>("select * from Person order by ID");
            // Customers created on the phone get negative codes counting down from -1.
            Assert.Equal(new[] { -1, -2 }, clientes.Select(c => c.Codigo));
            // Fields left unset get defaults: the trade name copies the company name, VAT type and
            // tariff are 1, and Envio is W.
            Assert.Equal(("Bar Manolo", 1, 1, "W"), (clientes[0].Nombre_comercial, clientes[0].Tipo_iva, clientes[0].Tarifa, clientes[0].Envio));
            // VAT type 7 is stored as 1, but tariff 3 is kept.
            Assert.Equal((1, 3), (clientes[1].Tipo_iva, clientes[1].Tarifa));
        }

        [Fact]
        public void NumerosNoValidosAvisanYNoGuardan()
        {
            Arrancar();
            // A phone number with a plus sign and spaces does not parse and blocks the save.
            var aviso = Orden("tap Clientes", "tap Añadir", "type razon_socialEntry Bar Manolo", "type telefonoEntry +34 600 11 22 33", "tap Guardar");
            Assert.Contains("** Aviso: Atencion: No se ha guardado", aviso);
            Assert.Empty(Local<Person>("select * from Person"));
            // The form keeps its values after the warning, so the digits alone then save.
            Orden("answer ACEPTAR", "type telefonoEntry 600112233", "tap Guardar");
            // A discount that is not a number warns on an existing customer too, and the stored 0
            // stays.
            Assert.Contains("** Aviso: Atencion: No se ha guardado", Orden("pick listView 1", "type descuentoEntry cinco", "tap Guardar"));
            var cliente = Local<Person>("select * from Person").Single();
            Assert.Equal((600112233, 0.0), (cliente.Telefono, cliente.Descuento));
        }

        [Fact]
        public void BuscarMientrasSeEscribe()
        {
            Arrancar();
            Orden("tap Clientes");
            Alta("Bar Manolo");
            Orden("tap Añadir", "type razon_socialEntry Ferreteria Lopez", "type nombre_comercialEntry El Clavo", "tap Guardar");
            // Search runs as the text is typed and ignores case.
            var pantalla = Orden("type objbusqueda MANO");
            Assert.Contains("listView: 1 filas", pantalla);
            Assert.Contains("1. Bar Manolo", pantalla);
            // It also matches the trade name, El Clavo.
            Assert.Contains("1. Ferreteria Lopez", Orden("type objbusqueda clav"));
            // An empty search lists every customer.
            Assert.Contains("listView: 2 filas", Orden("type objbusqueda"));
        }

        [Fact]
        public void GuardarLosCambiosConLaPosicionDelTelefono()
        {
            // The form shows this position with a decimal comma, and Guardar stores it.
            Environment.SetEnvironmentVariable("PHONE_GPS", "37.7796,-3.7849");
            Configurar();
            Orden("tap Solreza", "tap Clientes");
            Alta("Bar Manolo");
            var ficha = Orden("pick listView 1");
            Assert.Contains("razon_socialEntry: [Bar Manolo]", ficha);
            Assert.Contains("CliLatEntry: [37,7796]", ficha);
            Orden("type localidadEntry Jaen", "type descuentoEntry 2,5", "tap Guardar");
            var cliente = Local<Person>("select * from Person").Single();
            // Saving the edit stores the town, the 2,5 discount and both coordinates.
            Assert.Equal(("Jaen", 2.5, 37.7796, -3.7849), (cliente.Localidad, cliente.Descuento, cliente.ClieLat, cliente.ClieLon));
            Assert.Contains("1. Bar Manolo |   | Jaen", Pantalla.Substring(Pantalla.LastIndexOf("==== Clientes")));
        }

        [Fact]
        public void EliminarPideConfirmacion()
        {
            Arrancar();
            Orden("tap Clientes");
            Alta("Bar Manolo");
            // Deleting asks first, naming the customer, and Cancelar leaves the customer in the
            // list.
            Assert.Contains("** Aviso: Atencion: Eliminar cliente Bar Manolo", Orden("pick listView 1", "tap Eliminar"));
            Assert.Contains("1. Bar Manolo", Orden("answer Cancelar"));
            // Aceptar removes the customer.
            Assert.Contains("listView: (vacía)", Orden("pick listView 1", "tap Eliminar", "answer Aceptar"));
            Assert.Empty(Local<Person>("select * from Person"));
        }

        [Fact]
        public void SinRazonSocialNoGuardaNada()
        {
            Arrancar();
            // Without a company name, Guardar returns to the list and saves nothing.
            var pantalla = Orden("tap Clientes", "tap Añadir", "type localidadEntry Jaen", "tap Guardar");
            Assert.Contains("==== Clientes ====", pantalla);
            Assert.Empty(Local<Person>("select * from Person"));
        }
    }
}
