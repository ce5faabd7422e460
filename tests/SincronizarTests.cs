/*
 * xUnit tests that check how the app syncs its local tables with the server database, using the
 * Prueba helpers. Orden drives the screens with text commands and returns page text that the tests
 * search. Local queries the local tables, while Servidor and LeerServidor write and read server
 * rows. Each test seeds one side, then triggers RECIBIR, ENVIAR, both, or a move to the
 * background. It then checks the other side and what the lists show.
 */
using System;
using System.Linq;
using Xunit;

namespace AlmeBex.Tests
{
    public class SincronizarTests : Prueba
    {
        [Fact]
        public void ConfiguracionImportaLaEmpresaYElIvaYGuardaElAgente()
        {
            // Only the agent and the TPV flag are passed here. The company name, CIF, employee 3
            // and server address asserted below are therefore checked as values that Configurar
            // brings in on its own.
            Configurar(agente: 7, tpv: true);
            var config = Local<ConfiguradionDatos>("select * from ConfiguradionDatos").Single();
            Assert.Equal("Distribuciones Sol SL", config.C_Razon_social);
            Assert.Equal("Solreza", config.C_N_Comercial);
            Assert.Equal("Madrid", config.C_Provincia);
            Assert.Equal("B12345678", config.C_Cif);
            Assert.Equal(7, config.C_Agente);
            Assert.Equal(3, config.C_Empleado);
            Assert.Equal("127.0.0.1", config.c_servidor);
            Assert.True(config.TpvAuto);
            // The IVA rates must come back in the order 21, 10, 4 when sorted by TIVA, so the
            // rates descend as TIVA rises.
            Assert.Equal(new[] { 21.0, 10.0, 4.0 }, Local<Iva>("select * from Iva order by TIVA").Select(i => i.IVA));

            // The configuration screen must echo the stored values, and the boolean TpvAuto is
            // shown as "sí".
            var pagina = Orden("tap Solreza", "tap Configuracion");
            Assert.Contains("AgenteEntry: [7]", pagina);
            Assert.Contains("EmpleadoEntry: [3]", pagina);
            Assert.Contains("ServidorEntry: [127.0.0.1]", pagina);
            Assert.Contains("cifEntry: [B12345678]", pagina);
            Assert.Contains("TpvAutomatico: [sí]", pagina);
        }

        [Fact]
        public void SinAgenteSincronizarAvisa()
        {
            Arrancar();
            // Arrancar is called without Configurar, so no agent is set and Sincronizar gives a
            // warning instead of syncing.
            Assert.Contains("** Aviso: Configuracion: Agente no indicado  [ACEPTAR]", Orden("tap Sincronizar"));
        }

        [Fact]
        public void RecibirTraeLoDeEsteAgenteYLoQuitaDeLaCola()
        {
            Configurar(agente: 7);
            // Client 501 belongs to agent 7 and client 502 to agent 8. Only 501 may come down, and
            // 502 must stay on the server afterwards.
            Servidor("INSERT INTO CLIENTE (codigo,razon_social,n_comercial,localidad,c_p,telefono,agente,tarifa,t_iva,descuento,lat,lon,envio) VALUES (501,'Bar Manolo','Manolo','Jaen','23001','953000000',7,2,2,5,37.7796,-3.7849,'A'),(502,'De otro agente','Otro','Ubeda','','',8,1,1,0,0,0,'A')");
            Servidor("INSERT INTO ARTICULO (codigo,descripcion,p_v_1,p_v_2,p_v_3,t_iva,agente,envio) VALUES ('A1','Leche entera',1.5,1.4,1.3,2,7,'A')");
            Servidor("INSERT INTO ARTI_MASCODI (codigo,codigo_barra,agente,envio) VALUES ('A1','8400000000017',7,'A')");
            // This DOCUMENTO row has no agente column, yet it still reaches the CAJA Documentos
            // list.
            Servidor("INSERT INTO DOCUMENTO (numero,fecha,nomcli,importet,impcobrado) VALUES ('2001','2026-12-01','Bar Manolo',100,20)");
            Orden("tap Sincronizar", "tap RECIBIR");

            var clientes = Orden("tap Clientes");
            Assert.Contains("1. Bar Manolo | Jaen", clientes);
            Assert.DoesNotContain("De otro agente", clientes);
            var cliente = Local<Person>("select * from Person").Single();
            // Server columns land in Person fields; for example the text c_p '23001' becomes the
            // number 23001 in Codigo_postal.
            Assert.Equal((501, 2, 2, 5.0, 23001), (cliente.Codigo, cliente.Tarifa, cliente.Tipo_iva, cliente.Descuento, cliente.Codigo_postal));
            Assert.Equal((37.7796, -3.7849), (cliente.ClieLat, cliente.ClieLon));
            // "1,5" shows that the price is shown with a comma as the decimal separator.
            Assert.Contains("1. Leche entera | A1 | 1,5", Orden("tap Articulos"));
            // Picking the article opens its barcodes, where the received EAN must appear.
            Assert.Contains("1. 8400000000017", Orden("pick listView 1"));
            Assert.Contains("1. Bar Manolo | 2001 | 100 | 20", Orden("tap Solreza", "tap CAJA", "tap Documentos"));

            // After receiving, the server keeps only the other agent's client, and agent 7's
            // ARTICULO and ARTI_MASCODI rows are gone. Received rows therefore leave the server
            // queue.
            Assert.Equal(new object[] { "De otro agente" }, LeerServidor("select razon_social from CLIENTE").Select(f => f[0]));
            Assert.Empty(LeerServidor("select * from ARTICULO"));
            Assert.Empty(LeerServidor("select * from ARTI_MASCODI"));
        }

        [Fact]
        public void EnviarSubeClientesAlbaranesEansYCajaCerrada()
        {
            Configurar(agente: 7);
            // Local data is built through the UI: a client, an article with one EAN, and an
            // albaran with two lines. Only the first line gets a quantity (2); the check below
            // shows the other defaults to 1.
            Orden("tap Clientes", "tap Añadir", "type razon_socialEntry Bar Nuevo", "type localidadEntry Jaen", "tap Guardar");
            Orden("tap Articulos", "tap Añadir", "type codigoEntry A1", "type descripcionEntry Leche", "type precio1Entry 1,5",
                "type precio2Entry 1,4", "type precio3Entry 1,3", "type tivaEntry 1", "tap Guardar",
                "pick listView 1", "type EanEntry 8400000000017", "tap + Ean", "back");
            Orden("tap Albaranes", "tap Añadir", "pick listView 1",
                "tap Articulo", "pick listView 1", "type cantidadEntry 2", "tap Guardar",
                "tap Articulo", "pick listView 1", "tap Guardar",
                "tap Cobro", "tap Efectivo",
                "tap Firmar", "draw ObjFirma 10,10 40,40", "tap Aceptar", "back", "back");
            // The cash close counts 5 in f00100, and "answer ACEPTAR" confirms the dialog opened
            // by Cierre.
            Orden("tap Solreza", "tap CAJA", "type f00100 5", "tap Cierre", "answer ACEPTAR", "back");

            // The Sincronizar page shows "(ENVIAR)" while there is local data waiting to be sent.
            Assert.Contains("(ENVIAR)", Orden("tap Sincronizar"));
            Orden("tap ENVIAR");

            var cliente = LeerServidor("select id,codigo,razon_social,localidad,agente,envio from CLIENTE").Single();
            // A client made on the phone arrives with codigo -1, the configured agent 7 and envio
            // 'W'.
            Assert.Equal(new object[] { 1, -1, "Bar Nuevo", "Jaen", 7, "W" }, cliente);
            var nota = LeerServidor("select numero,codigo,agente,envio,length(binario)>0 from OPERACIONES").Single();
            // Integer columns read back as long are cast to int so they compare equal. The first
            // albaran is numbered "170000" and carries a non-empty binario.
            Assert.Equal(new object[] { "170000", 1, 7, "W", 1 }, nota.Select(v => v is long l ? (object)(int)l : v));
            Assert.Equal(new[] { 2.0, 1.0 }, LeerServidor("select cantidad from MOVIMIENTOS where numero='170000' order by cantidad desc").Select(f => (double)f[0]));
            Assert.Equal("A1", LeerServidor("select codigo from ARTI_MASCODI where codigo_barra='8400000000017'").Single()[0]);
            var caja = LeerServidor("select tipo,importe,cierre from CAJA order by id");
            // Three CAJA rows are expected, with tipo 1, 5 and 9, and every one has cierre set to
            // 1.
            Assert.Equal(new[] { 1, 5, 9 }, caja.Select(f => (int)f[0]));
            Assert.All(caja, f => Assert.Equal(1, f[2]));

            // Setting envio to 'V' on the server and sending again must change how the albaran is
            // listed on the phone.
            Servidor("UPDATE OPERACIONES SET envio='V'");
            Orden("tap ENVIAR");
            Assert.Contains("1. 170000 | ", Orden("tap Albaranes"));
            // Pantalla holds the last screen. Searching from the last "1. 170000" limits the image
            // check to that entry.
            Assert.Contains("Imagen: bv.png", Pantalla.Substring(Pantalla.LastIndexOf("1. 170000")));
        }

        [Fact]
        public void RecibirEnviarHaceLasDosCosas()
        {
            Configurar(agente: 7);
            Servidor("INSERT INTO CLIENTE (codigo,razon_social,localidad,agente,envio) VALUES (501,'De la oficina','Jaen',7,'A')");
            Orden("tap Clientes", "tap Añadir", "type razon_socialEntry Del movil", "tap Guardar");
            Orden("tap Sincronizar", "tap RECIBIR/ENVIAR");
            Assert.Contains("De la oficina", Orden("tap Clientes"));
            Assert.Contains(LeerServidor("select razon_social from CLIENTE"), f => (string)f[0] == "Del movil");
        }

        [Fact]
        public void AlIrseAlFondoConRedSincroniza()
        {
            // PHONE_GPS supplies the phone position. The check below expects the saved client's
            // server lat/lon to equal it. The variable is process-wide and is not cleared here.
            Environment.SetEnvironmentVariable("PHONE_GPS", "37.5443,-4.7278");
            Configurar(agente: 7);
            Servidor("INSERT INTO CLIENTE (codigo,razon_social,localidad,agente,envio) VALUES (501,'De la oficina','Jaen',7,'A')");
            Orden("tap Solreza", "tap Clientes", "tap Añadir", "type razon_socialEntry Del movil", "tap Guardar", "pick listView 1", "tap Guardar");
            Orden("tap Articulos", "tap Añadir", "type codigoEntry OL", "type descripcionEntry Aceite", "type precio1Entry 3,75",
                "type precio2Entry 3,75", "type precio3Entry 3,75", "type tivaEntry 1", "tap Guardar");
            Orden("tap Albaranes", "tap Añadir", "pick listView 1", "tap Articulo", "pick listView 1", "type cantidadEntry 2", "tap Guardar",
                "tap Firmar", "draw ObjFirma 10,10 40,40", "tap Aceptar", "back", "back");
            // Two "sleep" commands send the app to the background. With the server reachable, this
            // must both send and receive.
            Orden("sleep", "sleep");
            Assert.Contains("De la oficina", Orden("tap Albaranes", "tap Clientes"));
            Assert.Equal(new object[] { 37.5443, -4.7278 }, LeerServidor("select lat,lon from CLIENTE where razon_social='Del movil'").Single());
            Assert.Single(LeerServidor("select numero from OPERACIONES where numero='170000'"));
            // The price typed as "3,75" reaches MOVIMIENTOS as 3.75, together with quantity 2.
            Assert.Equal(new object[] { "OL", 3.75, 2.0 }, LeerServidor("select codigoart,precio,cantidad from MOVIMIENTOS where numero='170000'").Single());
        }

        [Fact]
        public void ConElServidorInalcanzableLaEtiquetaMuestraElErrorYNoSePierdeNada()
        {
            Configurar(agente: 7);
            Orden("tap Clientes", "tap Añadir", "type razon_socialEntry Bar Nuevo", "tap Guardar");
            Servidor("INSERT INTO DOCUMENTO (numero,fecha,nomcli,importet,impcobrado) VALUES ('2001','2026-12-01','Bar Manolo',100,20)");
            Orden("tap Sincronizar", "tap RECIBIR");
            Orden("tap Configuracion", "type ServidorEntry 127.0.0.2", "tap Guardar");
            var pagina = Orden("tap Sincronizar", "tap ENVIAR");
            // The connection error text appears on the page, and the client keeps envio 'W', so it
            // is still pending.
            Assert.Contains("Unable to connect", pagina);
            Assert.Equal("W", Local<Person>("select * from Person").Single().Envio);
            // RECIBIR also fails here. The local client and the document received earlier must
            // both survive the failed attempts.
            Orden("tap RECIBIR");
            Assert.Contains("1. Bar Nuevo", Orden("tap Clientes"));
            Assert.Contains("1. Bar Manolo | 2001", Orden("tap Solreza", "tap CAJA", "tap Documentos"));
        }

        [Fact]
        public void ConfiguracionNoValidaAvisaYNoGuarda()
        {
            Oficina();
            Arrancar();
            // A wrong password makes Guardar warn, and no configuration row is written.
            var aviso = Orden("tap Configuracion", "type ServidorEntry 127.0.0.1", "type UsuarioEntry almebex", "type paswordEntry otra", "tap Guardar");
            Assert.Contains("** Aviso: Configuracion: No se ha guardado", aviso);
            Assert.Empty(Local<ConfiguradionDatos>("select * from ConfiguradionDatos"));
            Orden("answer ACEPTAR", "type paswordEntry almebex", "tap Guardar");
            // After the password is fixed the row is saved, but a non-numeric agent "siete" is
            // refused. Both the stored C_Agente and App.GlAgente stay 0.
            Assert.Contains("** Aviso: Configuracion: No se ha guardado", Orden("type AgenteEntry siete", "tap Guardar"));
            Assert.Equal(0, Local<ConfiguradionDatos>("select * from ConfiguradionDatos").Single().C_Agente);
            Assert.Equal(0, App.GlAgente);
        }
    }
}
