/*
 * SQLite-net table row that pairs an ArtLote string with an Art_Codigo string, both NOT NULL,
 * under an auto-numbered ID.
 */
using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;
namespace AlmeBex
{
    public class ArtiLotes
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [NotNull]
        public string ArtLote { get; set; }
        [NotNull]
        public string Art_Codigo { get; set; }

        public string Art_Envio { get; set; }
    }
}
