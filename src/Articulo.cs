/*
 * SQLite-net row keyed by the Codigo string, so a plain insert of a second row with the same
 * Codigo fails instead of adding a duplicate.
 */
using SQLite;

using System.Data.SqlClient;
using Xamarin.Essentials;
namespace AlmeBex
{
    public class Articulo
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public double P_V_1 { get; set; }
        public double P_V_2 { get; set; }
        public double P_V_3 { get; set; }
        public int TIVA { get; set; }
        public int Stock { get; set; }
    }
}
