/*
 * SQLite-net row keyed by Ean_Ean. Ean_Ean and Ean_Codigo are both NOT NULL, so inserting either
 * as null fails.
 */
using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;
namespace AlmeBex
{
    public class Artimascodi
    {
        [PrimaryKey,Unique,NotNull]

        public string  Ean_Ean { get; set; }
        [NotNull]

        public string Ean_Codigo { get; set; }

        public string Ean_Envio { get; set; }
    }

}
