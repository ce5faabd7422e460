/*
 * SQLite-net row keyed by the integer TIVA, holding IVA and REC as doubles.
 */
using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;
namespace AlmeBex
{
    public class Iva
    {
        [PrimaryKey,Unique]
        public int TIVA { get; set; }

        public double IVA { get; set; }
        public double REC { get; set; }
    }
}
