/*
 * Gives each xUnit test its own phone. The constructor points the data and config folders at a new
 * temporary folder, clears the GPS and camera settings, nulls App's writable public statics and
 * its private database field, empties the office's MySQL tables, and sends console output into a
 * buffer shared with the Telefono it builds. Helpers then start the phone and run commands under
 * es-ES culture, query the server or the local database, and seed the office data. Dispose puts
 * back the console and synchronization context, and parallelization is off because these steps
 * change process-wide state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AlmeBex;
using MySql.Data.MySqlClient;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlmeBex.Tests
{
    /// <summary>
    /// Each test is a new phone: fresh data folders, App statics as at start, empty office
    /// tables, and the stand-in phone started in process.
    /// </summary>
    public abstract class Prueba : IDisposable
    {
        /// <summary>
        /// Servidor and LeerServidor each open a new connection with this string and close it when
        /// done.
        /// </summary>
        public const string Conexion = "Server=127.0.0.1;Database=almebex;Uid=almebex;Pwd=almebex";
        protected readonly Telefono telefono;
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets its own
        /// folder name.
        /// </summary>
        protected readonly string carpeta = Path.Combine(Path.GetTempPath(), "almebex-prueba-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter pantalla = new StringWriter();
        readonly TextWriter consola = Console.Out;
        readonly SynchronizationContext previo = SynchronizationContext.Current;

        protected Prueba()
        {
            // On Unix, .NET builds LocalApplicationData from XDG_DATA_HOME, so PDFs and camera
            // photos land inside this test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(carpeta, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(carpeta, "config"));
            Environment.SetEnvironmentVariable("PHONE_GPS", null);
            Environment.SetEnvironmentVariable("PHONE_CAMERA", null);
            foreach (var p in typeof(App).GetProperties(BindingFlags.Static | BindingFlags.Public).Where(p => p.CanWrite))
                p.SetValue(null, null);
            // The database holder is a non-public field, so the property loop above does not reach
            // it.
            typeof(App).GetField("database", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            foreach (var tabla in new[] { "CONFIGURACION", "IVA", "CLIENTE", "ARTICULO", "ARTI_MASCODI", "DOCUMENTO", "OPERACIONES", "MOVIMIENTOS", "CAJA" })
                Servidor("DELETE FROM " + tabla);
            // This comes before the Telefono is built, so toasts written with Console.WriteLine
            // land in the same buffer as the screens.
            Console.SetOut(pantalla);
            telefono = new Telefono(pantalla);
        }

        public void Dispose()
        {
            Console.SetOut(consola);
            SynchronizationContext.SetSynchronizationContext(previo);
        }

        /// <summary>The phone starts in the users' language, as LANG gives it to the start program.</summary>
        protected void Arrancar()
        {
            Idioma();
            telefono.Arrancar();
        }

        static void Idioma()
        {
            // Under es-ES the comma is the decimal separator, so a count such as "0,50" parses as
            // 0.5. Orden sets it again before every batch of commands.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        }

        /// <summary>Runs the commands, one a line, and returns the last screen.</summary>
        protected string Orden(params string[] ordenes)
        {
            Idioma();
            string ultima = "";
            foreach (var orden in ordenes)
                ultima = telefono.Orden(orden);
            return ultima;
        }

        /// <summary>Everything the phone has shown so far: screens, toasts and mails.</summary>
        protected string Pantalla => pantalla.ToString();

        protected static void Servidor(string sql)
        {
            using (var conexion = new MySqlConnection(Conexion))
            {
                conexion.Open();
                new MySqlCommand(sql, conexion).ExecuteNonQuery();
            }
        }

        protected static List<object[]> LeerServidor(string sql)
        {
            var filas = new List<object[]>();
            using (var conexion = new MySqlConnection(Conexion))
            {
                conexion.Open();
                using (var lector = new MySqlCommand(sql, conexion).ExecuteReader())
                    while (lector.Read())
                    {
                        var fila = new object[lector.FieldCount];
                        // GetValues fills the array in column order, with DBNull for SQL NULLs.
                        lector.GetValues(fila);
                        filas.Add(fila);
                    }
            }
            return filas;
        }

        protected static List<T> Local<T>(string sql) where T : new()
        {
            // Result blocks until the async query completes.
            return App.Database._database.QueryAsync<T>(sql).Result;
        }

        /// <summary>The office's settings and VAT types, imported by the first Guardar of Configuración, then the agent saved.</summary>
        protected void Configurar(int agente = 7, bool tpv = false)
        {
            Oficina();
            Arrancar();
            // The first Guardar must run with only the server fields filled, because that is what
            // imports the settings. The agent and employee are saved by the Guardar at the end of
            // this method.
            Orden("tap Configuracion", "type ServidorEntry 127.0.0.1", "type UsuarioEntry almebex", "type paswordEntry almebex", "tap Guardar",
                "type AgenteEntry " + agente, "type EmpleadoEntry 3");
            if (tpv)
                Orden("toggle TpvAutomatico");
            Orden("tap Guardar");
        }

        /// <summary>The office's company data and VAT types on the server.</summary>
        protected static void Oficina()
        {
            Servidor("INSERT INTO CONFIGURACION (r_s,n_c,domicilio,c_p,localidad,provincia,telefono,email,cif) VALUES ('Distribuciones Sol SL','Solreza','Calle Mayor 1',28001,'Madrid','Madrid','910000000','oficina@solreza.es','B12345678')");
            // Each row gives a VAT type, its rate and its surcharge, for example type 1 with 21
            // and 5.2.
            Servidor("INSERT INTO IVA (t_iva,iva,rec) VALUES (1,21,5.2),(2,10,1.4),(3,4,0.5)");
        }
    }
}
