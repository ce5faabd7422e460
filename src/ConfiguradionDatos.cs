/*
 * SQLite-net row holding C_-prefixed business details, integer counters such as C_UltimoAlb, the
 * c_servidor, c_Usuario and C_Clave strings, and a TpvAuto flag, under an auto-numbered ID.
 */
using SQLite;

using System.Data.SqlClient;
using Xamarin.Essentials;
namespace AlmeBex
{
    public class ConfiguradionDatos
    {
        [PrimaryKey, AutoIncrement]

        public int ID { get; set; }

        public string C_Razon_social { get; set; }
        public string C_N_Comercial { get; set; }
        public string C_Domicilio { get; set; }
        public string C_Localidad { get; set; }
        public string C_Provincia { get; set; }
        public string C_Cif { get; set; }
        public string C_Telefono { get; set; }
        public string C_Email { get; set; }

        public int C_CP { get; set; }
        public int C_UltimoAlb { get; set; }
        public int C_Empleado { get; set; }
        public int C_Agente { get; set; }

        public string c_servidor { get; set; }
        public string c_Usuario { get; set; }
        public string C_Clave { get; set; }
        /// <summary>
        /// sqlite-net stores a bool as an integer column holding 0 or 1.
        /// </summary>
        public bool TpvAuto { get; set; }
    }
}
