/*
 * Starts the app on MainPage and gives every page one shared local database plus a set of static
 * values that carry selections, amounts, locations and addresses between screens. The database
 * object is created lazily on first use and reused afterwards. When the app goes to sleep with
 * internet access, it syncs customers, articles and documents with the server through that same
 * database object.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace AlmeBex
{
	public partial class App : Application
	{

		public App ()
		{
			// Loads the App XAML first, so its resources exist before MainPage is built and looks
			// them up.
			InitializeComponent();

			MainPage = new Views.MainPage();
		}
 
        public byte pepe { get; set; }

		/// <summary>
		/// Backing field for the shared database, which stays null until the Database getter first
		/// runs.
		/// </summary>
		static Database database;
		public static Database Database
		{
			get
			{
				// The database file almebex7.db3 in the local application data folder is opened
				// only on first read. Every later read returns that same instance.
				if (database == null)
				{
					database = new Database(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "almebex7.db3"));
				}
				return database;
			}
		}

        /// <summary>
        /// These statics are process-wide and live only in memory, so values set on one page are
        /// visible on every other page until the app process ends.
        /// </summary>
        public static string CadConexion { get; set; }
        public static string Variable { get; set; }
        public static string Variable1 { get; set; }
        public static string Variable2 { get; set; }
        public static string RutaArchivo { get; set; }
        public static string EmailCliente { get; set; }
        public static string Variable5 { get; set; }
        public static string EmailEmpresa { get; set; }
        public static int GlCli { get; set; }
        public static string GlArt { get; set; }
        public static int GlDoc { get; set; }
        public static string GlCliente { get; set; }
        public static string GlArticulo { get; set; }
        public static double LocLat { get; set; }
        public static double LocLon { get; set; }
        public static double LocAlt { get; set; }

        public static double LocLat2 { get; set; }
        public static double LocLon2 { get; set; }

        public static DateTime FechaAlb { get; set; }
        public static double TotalAlb { get; set; }
        public static double PagadoAlb { get; set; }
        public static double Precio { get; set; }
        public static string Descripcion { get; set; }
        public static int GlAgente { get; set; }
        public static int GlEmpleado { get; set; }
        public static bool AuTp { get; set; }
        public static Stream streamFd { get; set; }

        protected override void OnStart ()
		{
		}

		protected override void OnSleep ()
		{
            // Sync happens only with full internet access. Otherwise nothing is fetched or sent,
            // and OnSleep does not retry.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {

                // Downloads from the server run before uploads, so pulled customers and articles
                // reach the local database before local customers and documents are sent. The
                // sync runs with point decimals, as Sincronizar's does, and the thread gets its
                // own culture back afterwards.
                var cultura = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Database.AltasClientesdeSql();
                Database.AltasArticulosdeSql();
                Database.AltaClienteAsql();
                Database.AltaDocumentoAsql();
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

		protected override void OnResume ()
		{
		}
	}
}
